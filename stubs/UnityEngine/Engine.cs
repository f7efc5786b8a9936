// Stand-in for the Unity engine's player loop, the part a host drives: scenes registered as code,
// the frame with its lifecycle calls, Invoke and coroutines, Instantiate's copies. It leaves out
// the editor, script execution order settings and everything else the player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public double due;
            public int frame;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool building;
        static double fixedClock;
        static long ids;
        internal static string activeScene = "";
        internal static double time;
        internal static int frameCount;

        /// <summary>Registers the code that builds a scene's objects under the scene's name.</summary>
        public static void Register(string sceneName, Action builder)
        {
            scenes[sceneName] = builder;
        }

        /// <summary>Loads a scene at once, as the player does at start.</summary>
        public static void Load(string sceneName)
        {
            RequestLoad(sceneName);
            if (pendingScene != null)
            {
                ApplyLoad();
            }
        }

        /// <summary>Keeps an object out of the scene: it gets no lifecycle calls and outlives loads.</summary>
        public static GameObject Prefab(GameObject original)
        {
            original.prefab = true;
            return original;
        }

        /// <summary>Every object of the open scenes that is neither destroyed nor a prefab.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed && InScene(g)).ToList();

        /// <summary>Destroys every object, kept ones too, and sets time, input and settings back.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                MarkDestroyed(g);
            }
            objects.Clear();
            doomed.Clear();
            timers.Clear();
            pendingScene = null;
            activeScene = "";
            time = fixedClock = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Input.Reset();
            Physics2D.touching.Clear();
            AudioSource.playedOneShots.Clear();
            AudioListener.volume = 1;
            QualitySettings.SetQualityLevel(0);
            Application.isEditor = false;
            Screen.orientation = default;
            PlayerPrefs.Forget();
        }

        /// <summary>Plays the given number of seconds, a frame of 1/60 s at a time.</summary>
        public static void Run(float seconds)
        {
            // Seconds become 60 frames each, rounded, so Run(0.5f) runs 30 frames of exactly 1/60
            // s. Unity's player sizes each frame by the real time elapsed instead.
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frameCount++;
            float step = Time.timeScale / 60f;
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                if (!mb.started && mb.awoken)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            if (step > 0)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                for (fixedClock += step; fixedClock >= Time.fixedDeltaTime - 1e-6; fixedClock -= Time.fixedDeltaTime)
                {
                    CallAll("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                }
            }
            Time.deltaTime = step;
            CallAll("Update");
            // At a time scale of zero this stub skips timers, coroutines, component advancing and
            // LateUpdate. Unity still calls LateUpdate every frame and keeps resuming coroutines
            // that yield null.
            if (step > 0)
            {
                time += step;
                RunTimers();
                foreach (GameObject g in Live())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.enabled)
                        {
                            c.Advance(step);
                        }
                    }
                }
                CallAll("LateUpdate");
            }
            while (doomed.Count > 0)
            {
                GameObject g = doomed[0];
                doomed.RemoveAt(0);
                Kill(g);
            }
            if (pendingScene != null)
            {
                ApplyLoad();
            }
            Input.NextFrame();
        }

        internal static long NextId()
        {
            return ++ids;
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        internal static bool InScene(GameObject g)
        {
            Transform t = g.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return !t.gameObject.prefab;
        }

        internal static List<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && g.activeInHierarchy && InScene(g)).ToList();
        }

        static List<MonoBehaviour> Behaviours(bool startedOnly)
        {
            return Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(mb => mb.enabled && (mb.started || !startedOnly)).ToList();
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in Behaviours(true))
            {
                if (!mb.destroyed)
                {
                    Call(mb, method);
                }
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Calls the method if the behaviour has one; an exception is logged, as the player does.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = Find(mb.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + mb.GetType().Name + "." + name + "\n" + e.InnerException.StackTrace);
            }
            return true;
        }

        internal static bool Send(GameObject g, string name, bool enabledOnly, params object[] args)
        {
            bool received = false;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(mb => mb.enabled || !enabledOnly).ToArray())
            {
                received |= Call(mb, name, args);
            }
            return received;
        }

        internal static Component Add(GameObject g, Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!g.components.Any(c => required.m_Type0.IsInstanceOfType(c)))
                {
                    Add(g, required.m_Type0);
                }
            }
            Component added = (Component)Activator.CreateInstance(type);
            added.gameObject = g;
            g.components.Add(added);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(added) == null && field.FieldType.IsArray)
                {
                    field.SetValue(added, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                else if (field.GetValue(added) == null && typeof(IList).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(added, Activator.CreateInstance(field.FieldType));
                }
            }
            if (!building && InScene(g) && g.activeInHierarchy)
            {
                Wake(added, true);
            }
            return added;
        }

        static void Wake(Component c, bool enable)
        {
            bool first = !c.awoken;
            c.awoken = true;
            if (first)
            {
                c.Awaken();
            }
            if (c is MonoBehaviour mb)
            {
                if (first)
                {
                    Call(mb, "Awake");
                }
                if ((first || enable) && mb.enabled && !mb.destroyed)
                {
                    Call(mb, "OnEnable");
                }
            }
        }

        static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            foreach (Transform child in root.transform.children)
            {
                all.AddRange(Tree(child.gameObject));
            }
            return all;
        }

        /// <summary>Awake once and OnEnable for each enabled behaviour of the active objects under root.</summary>
        internal static void Wake(GameObject root)
        {
            if (building || !InScene(root))
            {
                return;
            }
            foreach (GameObject g in Tree(root))
            {
                if (g.activeInHierarchy && !g.destroyed)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Wake(c, true);
                    }
                }
            }
        }

        static void Disable(GameObject root)
        {
            foreach (GameObject g in Tree(root))
            {
                if (g.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (mb.enabled && mb.awoken)
                        {
                            Call(mb, "OnDisable");
                        }
                    }
                }
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.activeSelf == value)
            {
                return;
            }
            bool live = !building && InScene(g) && (g.transform.parent == null || g.transform.parent.gameObject.activeInHierarchy);
            if (live && !value)
            {
                Disable(g);
            }
            g.activeSelf = value;
            if (live && value)
            {
                Wake(g);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && !building && InScene(b.gameObject) && b.gameObject.activeInHierarchy)
            {
                Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(GameObject g)
        {
            doomed.Add(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            g.transform.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
            }
        }

        static void Kill(GameObject root)
        {
            if (root.destroyed)
            {
                return;
            }
            if (InScene(root))
            {
                // Destroying here sends only OnDisable and then marks the tree destroyed. Unlike
                // Unity, which calls OnDestroy on a destroyed object's behaviours, Kill sends no
                // OnDestroy.
                Disable(root);
            }
            foreach (GameObject g in Tree(root))
            {
                MarkDestroyed(g);
            }
            root.transform.parentTransform?.children.Remove(root.transform);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void RequestLoad(string sceneName)
        {
            if (scenes.ContainsKey(sceneName))
            {
                pendingScene = sceneName;
            }
            else
            {
                Debug.Log("Scene '" + sceneName + "' couldn't be loaded: it is not registered.");
            }
        }

        static void ApplyLoad()
        {
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parent == null && !g.kept && !g.prefab)
                {
                    Kill(g);
                }
            }
            objects.RemoveAll(g => !InScene(g));
            activeScene = sceneName;
            building = true;
            try
            {
                scenes[sceneName]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.activeInHierarchy && InScene(g))
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Wake(c, false);
                    }
                }
            }
        }

        internal static void Schedule(MonoBehaviour owner, string method, IEnumerator routine, float delay)
        {
            timers.Add(new Timer { owner = owner, method = method, routine = routine, due = time + delay, frame = frameCount });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && t.method != null);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message + " in a coroutine of " + owner.GetType().Name);
                return;
            }
            if (more)
            {
                Schedule(owner, null, routine, routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            }
        }

        static void RunTimers()
        {
            foreach (Timer t in timers.OrderBy(t => t.due).ToArray())
            {
                if (t.owner.destroyed || (t.routine != null && !t.owner.gameObject.activeInHierarchy))
                {
                    timers.Remove(t);
                }
                else if (t.due <= time + 1e-6 && t.frame < frameCount && timers.Remove(t))
                {
                    if (t.routine != null)
                    {
                        Resume(t.owner, t.routine);
                    }
                    else
                    {
                        Call(t.owner, t.method);
                    }
                }
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    // Every instance field declared below MonoBehaviour is copied, private ones
                    // included, with references into the hierarchy remapped. Unity's Instantiate
                    // copies only serialized fields, so there a copy's unserialized private fields
                    // keep their initial values.
                    for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(from), map));
                        }
                    }
                    if (from is Behaviour b)
                    {
                        ((Behaviour)pair.Value).isEnabled = b.isEnabled;
                    }
                }
            }
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            return copy;
        }

        static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                Component added = (Component)Activator.CreateInstance(c.GetType());
                added.gameObject = copy;
                copy.components.Add(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>A value for the copy: what points inside the copied hierarchy points at the copies.</summary>
        internal static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value is Delegate call)
            {
                // Delegates whose target lies inside the copied hierarchy are rebound to the copy.
                // Unity does not serialize plain C# delegates, so its Instantiate carries none
                // over.
                return Delegate.Combine(call.GetInvocationList().Select(d => d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d).ToArray());
            }
            if (value is Events.IRemappable events)
            {
                return events.Remapped(v => Remap(v, map));
            }
            return value;
        }
    }
}
