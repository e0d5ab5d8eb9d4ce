// Stand-in for the Unity engine: objects, components, messages and the frame loop that the host
// (example/) runs. Plain, and only what the game's scripts, the example and the tests call.
using System.Collections;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // Unity's fake null: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        static bool Alive(Object o) => o is not null && !o.destroyed;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be queued here, so destroying a component throws a cast exception,
        /// whereas Unity removes just that component.
        /// </summary>
        public static void Destroy(Object o) => Engine.destroyQueue.Add((GameObject)o);
        public static GameObject Instantiate(GameObject original) => Engine.Instantiate(original);
    }

    public class CreateAssetMenuAttribute : Attribute { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new();
        internal bool active = true;
        public int layer;

        /// <summary>
        /// An object made without a name is called GameObject here, while Unity calls it New Game
        /// Object.
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { active = value; Engine.Refresh(this); }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            if (c is Transform) components[0] = c; // a RectTransform, added before the object is parented
            else components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        internal IEnumerable<GameObject> Tree() => transform.children.ToList().SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal bool awake, enabled, started;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Returns nothing here, unlike Unity, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
    }

    /// <summary>What the host calls: frames, the touch, the quit; and what the engine does in them.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new();
        internal static List<GameObject> destroyQueue = new();
        static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.transform.parent == null).SelectMany(o => o.Tree());

        public static void Touch(bool held, Vector2 position) { Input.held = held; Input.mousePosition = position; }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.realtimeSinceStartup += seconds;
            if (EventSystem.current) Call(EventSystem.current, "Process");
            foreach (var c in Live().Where(c => !c.started)) { c.started = true; Call(c, "Start"); }
            foreach (var c in Live().Where(c => c.started)) Call(c, "Update");
            // Each coroutine resumes once per frame whatever it yielded, whereas Unity waits until
            // the yielded instruction, such as WaitForSeconds, has finished.
            foreach (var co in coroutines.ToList()) { coroutines.Remove(co); Step(co.owner, co.routine); }
            Physics.Step();
            foreach (var c in Live().Where(c => c.started)) Call(c, "LateUpdate");
            DestroyQueued();
            Input.was = Input.held;
        }

        /// <summary>Unloads the scene as Unity quits: OnDisable and OnDestroy run, PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            destroyQueue.AddRange(objects.Where(o => o.transform.parent == null));
            DestroyQueued();
            coroutines.Clear();
            Time.timeScale = 1;
            Input.held = Input.was = false;
            PlayerPrefs.Save();
        }

        static IEnumerable<Component> Live() => objects.ToList().SelectMany(o => o.components.ToList()).Where(c => c.enabled);

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner || !owner.enabled) return;
            try { if (routine.MoveNext()) coroutines.Add((owner, routine)); }
            catch (Exception e) { Log(e, owner, "coroutine"); }
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!o) continue;
                var tree = o.Tree().ToList();
                o.SetActive(false);
                foreach (var c in tree.SelectMany(g => g.components).Where(c => c.awake)) Call(c, "OnDestroy");
                foreach (var g in tree) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); objects.Remove(g); }
                o.transform.parent?.children.Remove(o.transform);
            }
        }

        /// <summary>Awake and OnEnable for what became active in the hierarchy, OnDisable for what stopped being so.</summary>
        internal static void Refresh(GameObject root)
        {
            foreach (var o in root.Tree().ToList())
                foreach (var c in o.components.ToList())
                {
                    bool on = o.activeInHierarchy;
                    if (on == c.enabled) continue;
                    c.enabled = on;
                    if (on && !c.awake) { c.awake = true; Call(c, "Awake"); }
                    Call(c, on ? "OnEnable" : "OnDisable");
                }
        }

        /// <summary>A message found by name like Unity: public or private, on the class or a base class.</summary>
        internal static void Call(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            if (!messages.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                messages[(type, message)] = m;
            }
            try { m?.Invoke(c, args); }
            catch (TargetInvocationException e) { Log(e.InnerException, c, message); }
        }

        static void Log(Exception e, Component c, string where) => Debug.Log($"{e.GetType().Name}: {e.Message} ({c.GetType().Name}.{where})");

        /// <summary>Copies the tree and its components; references inside the tree point at the copies.</summary>
        internal static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        // Only references into the copied tree and UnityEvents are replaced here,
                        // so other arrays and lists stay shared with the original, whereas Unity's
                        // Instantiate gives the clone its own copies of serialized fields.
                        if (v != null && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
                        else if (v is Events.UnityEventBase e) f.SetValue(c, e.Copy(map));
                    }
            Refresh(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var o = new GameObject(original.name) { layer = original.layer, active = original.active };
            map[original] = o;
            o.components = original.components.Select(c =>
            {
                var k = c.Copy();
                k.gameObject = o;
                k.awake = k.enabled = k.started = false;
                return (Component)(map[c] = k);
            }).ToList();
            o.transform.children = new();
            o.transform.parentTransform = parent;
            parent?.children.Add(o.transform);
            foreach (var child in original.transform.children) Copy(child.gameObject, o.transform, map);
            return o;
        }
    }
}
