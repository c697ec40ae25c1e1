// Stand-in for the Unity engine (UnityEngine): the Animator. The host gives it clips: a state name, a length, events
// (sent like SendMessage to the animator's object) and keys that set named objects below it active or inactive.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimatorClip
    {
        internal readonly string state;
        internal readonly float length;
        internal readonly List<(float time, string name, bool? active)> marks = new List<(float, string, bool?)>();

        public AnimatorClip(string state, float length) { this.state = state; this.length = length; }

        /// <summary>Sends the method name to the animator's object at that time.</summary>
        public AnimatorClip Event(float time, string method) { marks.Add((time, method, null)); return this; }

        /// <summary>Sets the named object below the animator active or inactive at that time.</summary>
        public AnimatorClip Key(float time, string objectName, bool active) { marks.Add((time, objectName, active)); return this; }
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, AnimatorClip> clips = new Dictionary<string, AnimatorClip>();
        internal string state = "";
        AnimatorClip clip;
        float time;
        bool fresh;
        int plays;

        public void AddClip(AnimatorClip c) => clips[c.state] = c;

        /// <summary>Starts the state at a normalized time: keys before it take effect at once, events before it are skipped.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName.StartsWith("Base Layer.") ? stateName.Substring("Base Layer.".Length) : stateName;
            plays++;
            clips.TryGetValue(state, out clip);
            if (clip == null) return;
            time = normalizedTime * clip.length;
            fresh = true;
            foreach (var m in clip.marks.Where(m => m.active != null && m.time <= time).OrderBy(m => m.time)) Apply(m.name, m.active.Value);
        }

        void Apply(string objectName, bool active)
        {
            var target = gameObject.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == objectName);
            target?.gameObject.SetActive(active);
        }

        internal override void Tick()
        {
            if (clip == null) return;
            float from = time;
            bool first = fresh;
            time = Mathf.Min(time + Time.deltaTime, clip.length);
            fresh = false;
            int playing = plays;
            foreach (var m in clip.marks.Where(m => (first && m.active == null ? m.time >= from : m.time > from) && m.time <= time).OrderBy(m => m.time).ToList())
            {
                if (m.active != null) Apply(m.name, m.active.Value);
                else gameObject.SendMessage(m.name);
                if (plays != playing || destroyed) return;
            }
            if (time >= clip.length) clip = null;
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
