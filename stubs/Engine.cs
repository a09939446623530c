// Stand-in for the Unity engine's player loop (UnityEngine): the scene, the messages and their
// order, coroutines, Invoke, destruction, Instantiate's cloning, the serializer's "never null"
// fields, the scene reload, 2D colliders and simulated time. Engine is the host's side of it: the
// program that plays Unity's part registers the scene builder, loads it, feeds input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        static readonly List<Component> updaters = new List<Component>();     // components with Update or OnGUI
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Action builder;
        static bool building, loadRequested, quitRequested;
        static double now;

        public static bool Loaded { get; private set; }
        public static bool HasQuit { get; private set; }
        public static int FrameCount { get; private set; }
        internal static float deltaTime;
        internal static float time => (float)now;

        // Input of the current frame, set by the host.
        public static Touch[] Touches = new Touch[0];
        public static Vector3 MousePosition;
        public static bool MouseButtonDown;
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool PointerOverUI;

        // The labels OnGUI drew in the last frame.
        public static readonly List<string> GuiLabels = new List<string>();

        // Every exception a script threw (logged, and the frame went on).
        public static readonly List<Exception> LoggedExceptions = new List<Exception>();

        public static IReadOnlyList<GameObject> Objects => objects;

        // ---- host API ----

        public static void RegisterScene(Action build) => builder = build;

        // Builds the scene whole (no messages), then Awake and OnEnable in creation order, then Start.
        public static void LoadScene()
        {
            foreach (GameObject o in objects.ToList())
                if (o.transform.parent == null && !o.keepOnLoad && !o.destroyed)
                    DestroyNow(o);
            Compact();
            int firstObject = objects.Count, firstComponent = components.Count;
            building = true;
            try { builder(); }
            finally { building = false; }
            Loaded = true;
            foreach (GameObject o in objects.Skip(firstObject).ToList())
                o.activeState = o.activeInHierarchy;
            foreach (Component c in components.Skip(firstComponent).ToList())
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                    Enable(c);
            RunStarts();
        }

        // Marks a built object and its children as a prefab: an asset outside the scene.
        public static void Prefab(GameObject root)
        {
            foreach (GameObject o in Tree(root))
            {
                o.inScene = false;
                objects.Remove(o);
                foreach (Component c in o.components)
                {
                    components.Remove(c);
                    updaters.Remove(c);
                    if (c is BoxCollider2D box) colliders.Remove(box);
                }
            }
        }

        public static void Frame()
        {
            if (HasQuit) return;
            FrameCount++;
            // Each frame advances time by a fixed step of one over the target frame rate, or 1/60
            // s when no rate is set, so at 30 fps every frame adds exactly 0.0333 s; Unity instead
            // measures deltaTime from the real time between frames.
            deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            now += deltaTime;

            Triggers();
            if (MouseButtonDown) MouseDown();
            RunStarts();
            // Only Update and OnGUI are ever called here; this stub never sends FixedUpdate or
            // LateUpdate, which Unity calls each fixed step and after every Update.
            List<Component> running = updaters.ToList();
            foreach (Component c in running)
                if (c.started && Live(c)) Send(c, "Update");
            StepCoroutines();
            RunInvokes();
            GuiLabels.Clear();
            // OnGUI is sent once per frame here, after coroutines and Invoke calls, while Unity
            // may call it several times in one frame, once for each GUI event such as layout and
            // repaint.
            foreach (Component c in running)
                if (c.started && Live(c)) Send(c, "OnGUI");
            EndOfFrame();
        }

        public static void RunFor(float seconds)
        {
            double end = now + seconds - 1e-6;
            while (now < end && !HasQuit) Frame();
        }

        // Sends a message (OnApplicationPause, OnApplicationFocus...) to every active component.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Component c in components.ToList())
                if (c.awoken && Live(c)) Send(c, message, args);
        }

        public static void Quit()
        {
            if (HasQuit) return;
            Broadcast("OnApplicationQuit");
            HasQuit = true;
        }

        // Tests: every object goes (OnDisable, OnDestroy) and time, input and flags start again.
        public static void Reset()
        {
            foreach (GameObject o in objects.ToList())
                if (o.transform.parent == null && !o.destroyed) DestroyNow(o);
            objects.Clear(); components.Clear(); colliders.Clear(); updaters.Clear(); pendingStart.Clear();
            coroutines.Clear(); invokes.Clear(); destroys.Clear(); touching.Clear(); GuiLabels.Clear(); LoggedExceptions.Clear();
            Loaded = HasQuit = loadRequested = quitRequested = false;
            now = 0; FrameCount = 0; deltaTime = 0;
            Touches = new Touch[0]; MouseButtonDown = false; KeysDown.Clear(); PointerOverUI = false;
            Application.targetFrameRate = -1;
        }

        // ---- objects ----

        internal static void Register(GameObject o)
        {
            o.inScene = true;
            objects.Add(o);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.gameObject.inScene) return;
            components.Add(c);
            if (c is BoxCollider2D box) colliders.Add(box);
            if (FindMethod(c.GetType(), "Update", 0) != null || FindMethod(c.GetType(), "OnGUI", 0) != null) updaters.Add(c);
            if (Loaded && !building && c.gameObject.activeState) Enable(c);
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject o in Tree(child.gameObject))
                    yield return o;
        }

        static bool Live(Component c) =>
            !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        internal static void RefreshActive(GameObject root)
        {
            if (!Loaded || building || !root.inScene) return;
            foreach (GameObject o in Tree(root).ToList())
            {
                bool active = o.activeInHierarchy;
                if (active == o.activeState || o.destroyed) continue;
                o.activeState = active;
                foreach (Component c in o.components.ToList())
                {
                    if (active) Enable(c);
                    else { Disable(c); StopCoroutines(c, co => true); }
                }
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (!Loaded || building || !b.gameObject.inScene || !b.gameObject.activeState) return;
            if (b.enabled) Enable(b); else Disable(b);
        }

        static void Enable(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.enabledCalled || !Live(c)) return;
            c.enabledCalled = true;
            Send(c, "OnEnable");
            if (!c.started && !pendingStart.Contains(c)) pendingStart.Add(c);
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        static void RunStarts()
        {
            for (int i = 0; i < pendingStart.Count; i++)
            {
                Component c = pendingStart[i];
                if (c.destroyed) { pendingStart.RemoveAt(i--); continue; }
                if (!Live(c)) continue;
                pendingStart.RemoveAt(i--);
                c.started = true;
                Send(c, "Start");
            }
        }

        internal static T Instantiate<T>(T original, Vector3 position) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from)
                    CopyFields(from, pair.Value, map);
            clone.transform.position = position;
            foreach (Component c in Tree(clone).SelectMany(o => o.components).Where(c => !(c is Transform)).ToList())
                ComponentAdded(c);
            RefreshActive(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                tag = source.tag,
                activeSelfValue = source.activeSelfValue,
            };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.Attach(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add((obj, now + delay));
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject o = target as GameObject ?? (target as Component)?.gameObject;
            if (o != null) o.keepOnLoad = true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject root)
            {
                List<GameObject> tree = Tree(root).ToList();
                foreach (GameObject o in tree)
                    foreach (Component c in o.components.ToList())
                        if (o.activeState) { Disable(c); StopCoroutines(c, co => true); }
                foreach (GameObject o in tree)
                {
                    foreach (Component c in o.components.ToList())
                    {
                        if (c.awoken) Send(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    o.destroyed = true;
                }
                root.transform.Attach(null);
            }
            else if (obj is Component c)
            {
                Disable(c);
                StopCoroutines(c, co => true);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            updaters.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.stopped);
            invokes.RemoveAll(i => i.target.destroyed);
            touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
        }

        internal static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // Looked up as they are needed: FindObjectOfType stops at the first.
        internal static IEnumerable<T> FindObjectsOfType<T>() where T : Object =>
            components.Where(c => !c.destroyed && c.gameObject.activeInHierarchy).OfType<T>();

        internal static Camera MainCamera()
        {
            foreach (Component c in components)
                if (c is Camera camera && Live(c) && c.gameObject.CompareTag("MainCamera")) return camera;
            return null;
        }

        internal static void RequestLoadScene() => loadRequested = true;
        internal static void RequestQuit() => quitRequested = true;

        static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => d.due <= now + 1e-9).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            if (loadRequested)
            {
                loadRequested = false;
                LoadScene();
            }
            Compact();
            if (quitRequested) Quit();
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(InstanceMembers).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            methods[(type, name)] = found;
            return found;
        }

        internal static object CallMethod(Component target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null) throw new MissingMethodException(target.GetType().Name, name);
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Calls a message if the component's class has it; an exception is logged and the frame goes on.
        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo method = FindMethod(c.GetType(), message, args.Length);
            if (method == null) return;
            try { method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.steppedFrame = FrameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.stopped = true; return; }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, including a
            // nested IEnumerator, a Coroutine, WaitUntil or WaitForEndOfFrame, resumes on the next
            // frame. In Unity, yielding a nested coroutine waits until it ends, and WaitUntil
            // waits for its condition.
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? now + wait.seconds : now;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.stopped && co.steppedFrame != FrameCount && now + 1e-9 >= co.resumeAt)
                    Step(co);
        }

        internal static void StopCoroutines(Component owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && match(co)) co.stopped = true;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, now + delay));

        internal static void CancelInvoke(MonoBehaviour target) => invokes.RemoveAll(i => i.target == (object)target);

        static void RunInvokes()
        {
            foreach (var call in invokes.Where(i => i.due <= now + 1e-9).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Remove(call) || call.target.destroyed) continue;
                try { CallMethod(call.target, call.method); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- 2D physics and the mouse ----

        internal static BoxCollider2D ColliderAt(Vector3 point)
        {
            BoxCollider2D top = null;
            foreach (BoxCollider2D box in colliders)
                if (Live(box) && box.bounds.Contains(point) && (top == null || box.transform.position.z <= top.transform.position.z))
                    top = box;
            return top;
        }

        static void MouseDown()
        {
            Camera camera = Camera.main;
            if (camera == null) return;
            BoxCollider2D hit = ColliderAt(camera.ScreenToWorldPoint(MousePosition));
            if (hit == null) return;
            foreach (Component c in hit.gameObject.components.ToList())
                if (Live(c)) Send(c, "OnMouseDown");
        }

        static void Triggers()
        {
            List<BoxCollider2D> live = colliders.Where(c => Live(c)).ToList();
            // Trigger pairs are found only by overlapping bounds, without the Rigidbody2D that
            // Unity's 2D physics requires on one of the two colliders. Only OnTriggerEnter2D is
            // sent: the pair is forgotten when the bounds separate, with no OnTriggerStay2D or
            // OnTriggerExit2D as in Unity.
            foreach (BoxCollider2D trigger in live.Where(c => c.isTrigger))
                foreach (BoxCollider2D other in live)
                {
                    if (other == trigger || (other.isTrigger && other.GetHashCode() < trigger.GetHashCode())) continue;
                    var pair = (trigger, other);
                    if (!trigger.bounds.Intersects(other.bounds)) { touching.Remove(pair); continue; }
                    if (!touching.Add(pair)) continue;
                    foreach (Component c in trigger.gameObject.components.ToList())
                        if (Live(c)) Send(c, "OnTriggerEnter2D", other);
                    foreach (Component c in other.gameObject.components.ToList())
                        if (Live(c)) Send(c, "OnTriggerEnter2D", trigger);
                }
        }

        // ---- the serializer ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceMembers))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() != 1))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && t != typeof(string) && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // As Unity's serializer leaves them: strings, lists, arrays and [Serializable] classes are never null.
        internal static void FillSerializedFields(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t, true);
                    FillSerializedFields(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)
                    || t.IsArray || IsList(t) || IsSerializableClass(t))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        // Copies a serialized value into a clone: lists, arrays and [Serializable] objects are new,
        // references to objects inside the cloned hierarchy point to their clones.
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
            }
            Type t = value.GetType();
            if (t.IsValueType) return value;
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
