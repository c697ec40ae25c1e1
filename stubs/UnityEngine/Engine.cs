// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives. It keeps the objects, sends the
// messages by name, clones hierarchies for Instantiate, runs coroutines and invocations, and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Action> later = new List<Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int batch;
        internal static int frame;
        internal static float fixedTime;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at, every; }

        internal static void Clear()
        {
            foreach (var go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); later.Clear();
            destroyQueue.Clear(); pendingAwake.Clear();
            frame = 0; fixedTime = 0; Time.time = 0;
        }

        internal static Component Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (c is Behaviour b) behaviours.Add(b);
            if (c.GetType().Assembly != stubs) FillSerialized(c);
            if (batch > 0) pendingAwake.Add(c);
            else if (go.activeInHierarchy) Activate(c);
            return c;
        }

        /// <summary>Objects made inside a batch get Awake and OnEnable when the outermost batch ends, in creation order.</summary>
        internal static void Batch(Action build)
        {
            batch++;
            try { build(); }
            finally
            {
                if (--batch == 0)
                {
                    var pending = pendingAwake.ToList();
                    pendingAwake.Clear();
                    foreach (var c in pending) if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
                }
            }
        }

        static void Activate(Component c)
        {
            if (!(c is Behaviour b) || batch > 0) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.isEnabled && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            if (was == go.activeInHierarchy) return;
            if (value) ActivateTree(go); else DeactivateTree(go);
        }

        static void ActivateTree(GameObject go)
        {
            foreach (var c in go.components.ToList()) if (go.activeInHierarchy) Activate(c);
            foreach (Transform child in go.transform) if (child.gameObject.active) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                coroutines.RemoveAll(co => co.owner == b);
                if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
            }
            foreach (Transform child in go.transform) if (child.gameObject.active) DeactivateTree(child.gameObject);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (!immediate) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); return; }
            if (obj is GameObject go)
            {
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.components.ToList()) Finish(c);
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Finish(Component c)
        {
            if (c is Behaviour b)
            {
                coroutines.RemoveAll(co => co.owner == b);
                invokes.RemoveAll(i => i.owner == b);
                if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls the method of that name, whatever its access; true when the component has one.</summary>
        internal static bool Send(Component target, string name, object arg = null)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0]) };
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Log(e.InnerException, target, name); }
            return true;
        }

        static object Convert(object arg, ParameterInfo p)
        {
            if (arg == null) return p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
            if (arg is string s && p.ParameterType != typeof(string) && p.ParameterType.IsPrimitive) return System.Convert.ChangeType(s, p.ParameterType);
            return arg;
        }

        static void Log(Exception e, Component target, string name) =>
            Console.WriteLine($"{e.GetType().Name}: {e.Message} (in {target.GetType().Name}.{name})");

        /// <summary>
        /// Every MonoBehaviour on the object gets the message even while the object is inactive,
        /// unlike Unity, which does not send messages to inactive objects.
        /// </summary>
        internal static void SendMessage(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) received |= Send(b, name, arg);
            if (!received) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.endOfFrame = false;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Log(e, co.owner, "coroutine"); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.at = Time.time + w.seconds; co.frame = frame + 1; break;
                case WaitForEndOfFrame _: co.endOfFrame = true; co.frame = frame; break;
                // Any other yielded value, such as a nested IEnumerator or a Coroutine from
                // StartCoroutine, only waits one frame here, unlike Unity, which waits for that
                // routine to finish.
                default: co.at = 0; co.frame = frame + 1; break;
            }
        }

        /// <summary>Clones a GameObject and its children with their components, then wakes the clone if it is active.</summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation, bool local)
        {
            GameObject root = null;
            Batch(() =>
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                root = CloneTree(original, map);
                root.name = original.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                root.transform.SetParent(parent, false);
                if (local) { root.transform.localPosition = position; root.transform.localRotation = rotation; }
                else { root.transform.position = position; root.transform.rotation = rotation; }
            });
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { layer = original.layer, tag = original.tag, active = original.active };
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
                map[c] = Attach(go, (Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in original.transform) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static readonly Assembly stubs = typeof(Engine).Assembly;

        /// <summary>A script's serialized fields are copied; a stand-in's state is copied whole; references into the clone are remapped.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (t.Assembly != stubs && !IsSerialized(f)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        internal static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType);

        /// <summary>As Unity does, a script's serialized strings, lists and arrays are never null.</summary>
        static void FillSerialized(Component c)
        {
            for (Type t = c.GetType(); t.Assembly != stubs; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(c, f.FieldType == typeof(string) ? "" : f.FieldType.IsArray
                            ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }

        /// <summary>
        /// A script's own [System.Serializable] classes and structs count as unserialized here, so
        /// FillSerialized never fills them and Instantiate does not copy them onto the clone, which
        /// keeps the new instance's own values, unlike Unity, which serializes such types.
        /// </summary>
        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default: return value;
            }
        }

        /// <summary>One frame: pending Starts, fixed steps, Update, coroutines, the stand-ins' own work, end of frame.</summary>
        internal static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 of a second here, unlike Unity, where Time.deltaTime
            // follows the real time between frames.
            Time.deltaTime = 1f / 60;
            Time.time += Time.deltaTime;
            foreach (var action in later.ToList()) { later.Remove(action); action(); }
            foreach (var b in behaviours.ToList()) Start(b);
            while (fixedTime + Physics.fixedStep <= Time.time + 1e-5f)
            {
                fixedTime += Physics.fixedStep;
                Time.deltaTime = Physics.fixedStep;
                foreach (var b in behaviours.ToList()) if (b.Live && b.started) Send(b, "FixedUpdate");
                Physics.Step();
                Time.deltaTime = 1f / 60;
            }
            foreach (var b in behaviours.ToList()) if (Start(b)) Send(b, "Update");
            foreach (var co in coroutines.ToList())
                if (coroutines.Contains(co) && !co.endOfFrame && co.frame <= frame && Time.time + 1e-5f >= co.at) Step(co);
            foreach (var inv in invokes.ToList())
                if (inv.owner.Live && Time.time + 1e-5f >= inv.at)
                {
                    inv.at += inv.every > 0 ? inv.every : float.MaxValue;
                    Send(inv.owner, inv.method);
                }
            foreach (var b in behaviours.ToList()) if (b.Live) b.Tick();
            foreach (var co in coroutines.ToList()) if (coroutines.Contains(co) && co.endOfFrame) Step(co);
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Destroy(o, true);
            }
            SceneManagement.SceneManager.LoadPending();
        }

        static bool Start(Behaviour b)
        {
            if (!b.Live) return false;
            if (!b.started) { b.started = true; Send(b, "Start"); }
            return b.Live;
        }
    }
}
