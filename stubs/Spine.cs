// Stand-in for the Spine animation runtime (Spine, Spine.Unity): a SkeletonAnimation plays the animations that the
// host describes (a length and named events at their times) and raises the events on time as the frames run.
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class EventData
    {
        public string Name { get; }
        internal EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        internal Event(string name) { Data = new EventData(name); }
    }

    public class TrackEntry
    {
        internal string animation;
        internal float time, delay;
    }

    public class AnimationState
    {
        readonly Dictionary<string, (float length, (float time, string name)[] events)> animations;
        readonly Queue<TrackEntry> queue = new Queue<TrackEntry>();
        public event TrackEntryEventDelegate Event;

        internal AnimationState(Dictionary<string, (float, (float, string)[])> animations) { this.animations = animations; }

        public void ClearTracks() => queue.Clear();

        /// <summary>
        /// The trackIndex and loop arguments are ignored here: every entry joins one shared queue
        /// and plays once, unlike Spine, which keeps a queue per track and repeats an entry added
        /// with loop set.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { animation = animationName, delay = delay };
            queue.Enqueue(entry);
            return entry;
        }

        internal void Update(float delta)
        {
            if (queue.Count == 0) return;
            var entry = queue.Peek();
            if (entry.delay > 0) { entry.delay -= delta; return; }
            var (length, events) = animations[entry.animation];
            float from = entry.time;
            entry.time += delta;
            foreach (var e in events.Where(e => e.time >= from && (e.time < entry.time || entry.time >= length)))
            {
                Event?.Invoke(entry, new Event(e.name));
                if (queue.Count == 0 || queue.Peek() != entry) return;
            }
            if (entry.time >= length) queue.Dequeue();
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        internal Dictionary<string, (float, (float, string)[])> animations = new Dictionary<string, (float, (float, string)[])>();
        [System.NonSerialized] AnimationState animationState;

        /// <summary>Host: an animation's length and its events with their times.</summary>
        public void AddAnimationData(string name, float length, params (float time, string name)[] events) => animations[name] = (length, events);

        public AnimationState state => animationState ??= new AnimationState(animations);
        public AnimationState AnimationState => state;

        internal override void Tick() => state.Update(UnityEngine.Time.deltaTime);
    }
}
