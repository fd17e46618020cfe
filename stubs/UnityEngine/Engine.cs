// Stand-in for the Unity engine's object model and player loop. It renders nothing: it keeps the
// GameObjects and their components, sends the lifecycle messages by name, runs coroutines, finds
// 2D trigger overlaps and loads scenes. Engine.Frame is the host's one entry for a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy(source, null, copies);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = field.GetValue(pair.Key);
                    Object mapped;
                    if (value is Object && copies.TryGetValue((Object)value, out mapped))
                        value = mapped;
                    field.SetValue(pair.Value, value);
                }
            // The copy is always made active, unlike Unity, where a clone keeps the original's
            // active state; the inactive prefabs here therefore give live copies.
            copy.activeSelf = true;
            Engine.Wake(copy);
            return (T)copies[original];
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null)
                Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            Engine.kept.Add(go);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Becoming active sends Awake only to scripts not yet awake and never sends OnEnable,
            // which Unity would also call.
            if (!was && activeInHierarchy)
                Engine.Wake(this);
            else if (was && !value)
                foreach (var b in GetComponentsInChildren<Behaviour>())
                    if (b.awake) Engine.Send(b, "OnDisable");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
                Engine.Awake(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are included, unlike Unity's GetComponentsInChildren without
            // arguments, which skips them.
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        GameObject owner;
        public GameObject gameObject { get { return owner; } internal set { owner = value; name = value.name; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            // World position is the sum of local offsets, ignoring the parents' rotation and
            // scale, which Unity applies.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Transform Find(string childName) { return children.FirstOrDefault(t => t.gameObject.name == childName); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends neither OnEnable nor OnDisable, as Unity does.
        /// </summary>
        public bool enabled = true;
        internal bool awake, started;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame = Engine.frameCount;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (Engine.Step(c))
                Engine.coroutines.Add(c);
            return c;
        }
    }

    /// <summary>The host's side of the engine: objects, the frame loop and scene loads.</summary>
    public static class Engine
    {

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;
        static List<Behaviour> deferredAwakes;
        static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();

        internal static void Send(Component target, string message, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
                messages[key] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Awake(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.awake) return;
            b.awake = true;
            if (deferredAwakes != null) deferredAwakes.Add(b);
            else Send(b, "Awake");
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awake(c);
            foreach (var t in go.transform.children.ToArray()) Wake(t.gameObject);
        }

        internal static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            copies[source] = go;
            copies[source.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                copies[c] = copy;
            }
            foreach (var child in source.transform.children)
                Copy(child.gameObject, go.transform, copies);
            return go;
        }

        /// <summary>Advances a coroutine one step; false once it has ended.</summary>
        internal static bool Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); return false; }
            var wait = more ? c.routine.Current as WaitForSeconds : null;
            c.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
            return more;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frameCount++;
            var live = Object.FindObjectsOfType<Behaviour>();
            foreach (var b in live.Where(b => !b.started))
                if (Alive(b)) { b.started = true; Send(b, "Start"); }
            // Only Start and Update are sent; Unity also sends FixedUpdate and LateUpdate.
            foreach (var b in live)
                if (Alive(b)) Send(b, "Update");

            foreach (var c in coroutines.ToArray())
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy || (c.frame < frameCount && Time.time >= c.resumeAt && !Step(c)))
                    coroutines.Remove(c);

            Triggers();
            Input.mouseDown = false;

            foreach (var d in pendingDestroys.Where(d => d.Value <= Time.time).ToList())
            {
                pendingDestroys.Remove(d);
                Remove(d.Key);
            }
            if (pendingScene != null)
                Load();
        }

        static bool Alive(Behaviour b) { return b != null && b.enabled && b.gameObject.activeInHierarchy; }

        static void Triggers()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((!a.isTrigger && !b.isTrigger) || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null))
                        continue;
                    Vector3 aMin, aMax, bMin, bMax;
                    a.Box(out aMin, out aMax);
                    b.Box(out bMin, out bMax);
                    if (aMin.x > bMax.x || bMin.x > aMax.x || aMin.y > bMax.y || bMin.y > aMax.y)
                        continue;
                    var pair = Tuple.Create(a, b);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    // Only OnTriggerEnter2D is sent: leaving a trigger or staying in it sends
                    // nothing, where Unity sends OnTriggerExit2D and OnTriggerStay2D.
                    foreach (var s in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(s, "OnTriggerEnter2D", b);
                    foreach (var s in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(s, "OnTriggerEnter2D", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                Gone(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
            foreach (var c in go.components) Gone(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
            kept.Remove(go);
        }

        static void Gone(Component c)
        {
            var b = c as Behaviour;
            if (b != null && b.awake)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void Load()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (var go in objects.Where(o => o.transform.parent == null && !kept.Contains(o)).ToList())
                Remove(go);
            pendingDestroys.RemoveAll(d => d.Key.destroyed);
            // Awake for scripts added by sceneLoaded handlers is held until they all return; in
            // Unity, a loaded scene's objects wake before sceneLoaded is raised.
            deferredAwakes = new List<Behaviour>();
            SceneManager.Loaded(scene);
            var woken = deferredAwakes;
            deferredAwakes = null;
            foreach (var b in woken) Send(b, "Awake");
            if (pendingLoad != null) pendingLoad.isDone = true;
            pendingLoad = null;
        }

        /// <summary>Sends a message, such as OnApplicationQuit, to every live script.</summary>
        public static void Broadcast(string message)
        {
            foreach (var b in Object.FindObjectsOfType<Behaviour>()) Send(b, message);
        }
    }
}
