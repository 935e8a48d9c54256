// Stand-in for the Unity player loop: the driver that the host and the tests call. It keeps the
// scene's objects, loads scenes built by registered delegates, runs frames at a fixed step (Awake,
// Start, FixedUpdate, Update, coroutines and Invoke, animation, LateUpdate, OnGUI, Destroy), feeds
// keys, GUI clicks and typed text, and delivers the trigger, collision and mouse events that the
// missing physics would raise.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const float Step = 0.02f;
        public static Action<string> Output = Console.WriteLine;

        static List<GameObject> objects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static List<Routine> routines = new List<Routine>();
        static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static bool loading;
        static int? pendingLoad;

        public static int LoadedScene { get; private set; } = -1;

        // Forgets every object, scene and timer, as a fresh start of the player.
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects = new List<GameObject>();
            components = new List<Component>();
            scenes.Clear();
            destroyQueue = new List<(Object, float)>();
            routines = new List<Routine>();
            invokes = new List<(MonoBehaviour, string, float)>();
            pendingLoad = null;
            LoadedScene = -1;
            Time.Reset();
            Input.Reset();
            Gui.Reset();
        }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene and wakes it.
        public static void LoadScene(int index)
        {
            if (!scenes.ContainsKey(index)) throw new ArgumentException("No scene " + index + " is registered");
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.persistent).ToList())
                DestroyNow(g);
            loading = true;
            try { scenes[index](); }
            finally { loading = false; }
            LoadedScene = index;
            Output("[scene] loaded scene " + index);
            Wake(components.OfType<MonoBehaviour>());
        }

        internal static void RequestLoad(int index) => pendingLoad = index;

        internal static void Register(GameObject g) => objects.Add(g);
        internal static void Register(Component c) => components.Add(c);

        public static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed);

        internal static IEnumerable<GameObject> Tree(GameObject root, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject, includeInactive)) yield return g;
        }

        // Finds an object by name or by a path of names ("Wooden Signs/Level 1 Signs").
        public static GameObject Find(string path, bool includeInactive)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!path.StartsWith("/") || t == null)) return g;
            }
            return null;
        }

        // Awake for the components of an object that has become active, then Start waits for the
        // next frame.
        internal static void Activated(GameObject g)
        {
            if (!loading) Wake(Tree(g, false).SelectMany(o => o.components.OfType<MonoBehaviour>()));
        }

        static void Wake(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        internal static GameObject Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map, true);
            foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, bool top)
        {
            var copy = new GameObject(top ? source.name + "(Clone)" : source.name) { tag = source.tag };
            copy.SetActiveQuietly(source.activeSelf);
            map[source] = copy;
            components.Remove(copy.transform);
            copy.components.Clear();
            foreach (Component c in source.components)
            {
                Component cc = c is MonoBehaviour ? CopySerialized(c, copy) : c.CloneFor(copy);
                copy.Attach(cc);
                map[c] = cc;
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map, false);
            return copy;
        }

        // A script copy gets its public and [SerializeField] fields, as Unity's serialisation
        // does; everything else starts from the field initialisers.
        static Component CopySerialized(Component source, GameObject owner)
        {
            var copy = (Component)Activator.CreateInstance(source.GetType());
            copy.gameObject = owner;
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                // The value is copied as it is, so a list, an array or another reference that is
                // not an Object is shared with the source, whereas Unity's Instantiate gives the
                // clone its own copy. Readonly fields and dictionaries, which Unity does not
                // serialise, are copied too.
                f.SetValue(copy, f.GetValue(source));
            }
            return copy;
        }

        // References to objects inside the copied hierarchy point to their copies.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (c is Transform) return;
            foreach (FieldInfo f in Fields(c.GetType()))
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                    f.SetValue(c, mapped);
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static void ScheduleDestroy(Object target, float delay) => destroyQueue.Add((target, Time.time + delay));

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.Where(c => !(c is Transform)).ToList()) DestroyNow(c);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = g.transform.destroyed = true;
                components.Remove(g.transform);
                objects.Remove(g);
            }
            else if (target is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                // Only OnDestroy is called here, whereas Unity calls OnDisable first on a script
                // that is enabled and active.
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type s = t; s != null && m == null; s = s.BaseType)
                m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(t, name)] = m;
        }

        // Calls a message method by name, private ones too, with 0 or 1 argument. An exception in
        // the script is logged and the frame goes on, as in Unity.
        internal static bool Call(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        // Logged like Unity's console: the exception and the script line it came from.
        static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? "").Split('\n').FirstOrDefault(l => !l.Contains(" System.")) ?? "";
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at.Trim());
        }

        static IEnumerable<MonoBehaviour> Running() =>
            components.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy).ToList();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Running())
                if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, message);
        }

        // One frame of the player loop at the fixed step.
        public static void Frame()
        {
            // Every frame lasts exactly Step and FixedUpdate runs once in each, whereas Unity's
            // frames vary in length and FixedUpdate runs as many times as its fixed timestep fits
            // into them.
            Time.Advance(Step);
            Input.BeginFrame();
            foreach (MonoBehaviour b in Running())
                if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Broadcast("FixedUpdate");
            foreach (Rigidbody r in components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList()) r.Step(Step);
            Broadcast("Update");
            RunTimers();
            foreach (Animation a in components.OfType<Animation>().Where(a => a.gameObject.activeInHierarchy).ToList()) a.Tick(Step);
            foreach (Animator a in components.OfType<Animator>().Where(a => a.isActiveAndEnabled).ToList())
                foreach (MonoBehaviour b in a.gameObject.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList())
                    Call(b, "OnAnimatorMove");
            Broadcast("LateUpdate");
            Gui.Pass(Running().Where(b => b.started));
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.target);
            }
            if (pendingLoad is int scene)
            {
                pendingLoad = null;
                LoadScene(scene);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
        }

        public static void Hold(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);

        // Presses a key (with modifiers held) for one frame and lets it up on the next.
        public static void Key(KeyCode key, params KeyCode[] modifiers)
        {
            foreach (KeyCode m in modifiers) Input.Press(m);
            Input.Press(key);
            Frame();
            foreach (KeyCode m in modifiers) Input.Release(m);
            Input.Release(key);
            Frame();
        }

        // Delivers what the physics would: trigger enter/stay/exit and collisions go to the
        // scripts of both objects, each told of the other's collider.
        public static string Trigger(string message, GameObject target, GameObject other)
        {
            Collider a = target.GetComponent<Collider>(), b = other.GetComponent<Collider>();
            if (!target.activeInHierarchy || !other.activeInHierarchy) return "inactive object";
            if (a == null || b == null || !a.enabled || !b.enabled) return "no enabled collider";
            // No Rigidbody is looked for here, whereas Unity sends trigger messages only when one
            // of the two objects has one.
            if (!a.isTrigger && !b.isTrigger) return "neither collider is a trigger";
            Deliver(target, message, b);
            Deliver(other, message, a);
            return null;
        }

        public static string Collide(string message, GameObject target, GameObject other)
        {
            Collider a = target.GetComponent<Collider>(), b = other.GetComponent<Collider>();
            if (!target.activeInHierarchy || !other.activeInHierarchy) return "inactive object";
            // A missing collider does not stop these messages, whereas Unity's collision messages
            // need a collider on each object and a Rigidbody on at least one.
            if (a != null && !a.enabled || b != null && !b.enabled) return "collider disabled";
            Deliver(target, message, new Collision(other));
            Deliver(other, message, new Collision(target));
            return null;
        }

        public static void Mouse(GameObject target, bool down)
        {
            if (down) Input.Press(KeyCode.Mouse0); else Input.Release(KeyCode.Mouse0);
            // No collider is needed and nothing is tested under the pointer, whereas Unity sends
            // OnMouseDown only to an object whose collider is under the mouse.
            Deliver(target, down ? "OnMouseDown" : "OnMouseUp", null);
        }

        static void Deliver(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList())
                Call(b, message, arg);
        }

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waiting;
            public Coroutine handle;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(body);
            Advance(r);
            if (!r.handle.done) routines.Add(r);
            return r.handle;
        }

        static bool Ready(object waiting)
        {
            switch (waiting)
            {
                case WaitForSeconds w: return Time.time >= w.until;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs a coroutine to its next yield; nested enumerators run in place.
        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                bool more;
                try { more = r.stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    r.stack.Clear();
                    break;
                }
                if (!more) { r.stack.Pop(); continue; }
                object current = r.stack.Peek().Current;
                if (current is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (current is WaitForSeconds w) w.until = Time.time + w.seconds;
                r.waiting = current;
                return;
            }
            r.handle.done = true;
        }

        static void RunTimers()
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (!Ready(r.waiting)) continue;
                Advance(r);
                if (r.handle.done) routines.Remove(r);
            }
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed && !Call(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));
    }
}
