// Stand-in for Unity's scene objects (UnityEngine.CoreModule): Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; } = "";

        /// <summary>
        /// Copies the original's GameObject with its children and components; the copy's references
        /// to objects inside the original point at their copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject or a Component can be copied here, since any other Object fails
            // this cast. Unity also copies assets such as a Material.
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            // The copy wakes only once it is whole.
            bool loaded = Engine.loaded;
            Engine.loaded = false;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Engine.loaded = loaded;
            Engine.Awaken();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            // The root copy has no parent but takes the original's local position. A copy of a
            // child object therefore lands at that offset from the origin, while Unity keeps the
            // original's world position.
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
                map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every field is copied, private ones too, and lists and other reference values stay
            // shared with the original. Unity copies only serialized fields and gives the copy its
            // own lists.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object copy)) value = copy;
                    else if (value is Events.UnityEvent e) value = e.Copy(map);
                    f.SetValue(to, value);
                }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>A Transform, or the RectTransform among components, then the other components.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awaken();
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// Inactive objects are searched as well, unlike Unity's default, which skips inactive
        /// children.
        /// </summary>
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>A parent adds its position to its children's; rotation and scale are each object's own.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.Awaken();
        }

        /// <summary>Turns the object so that its forward axis points at the target.</summary>
        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float yaw = (float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -(float)Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            localRotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Behaviour : Component { }

    /// <summary>Gets Unity's messages (Awake, Start, FixedUpdate, Update, OnCollisionEnter) from the Engine.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The routine is not tied to this behaviour, so it keeps running after the object is
        /// deactivated, where Unity stops it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Begin(routine);

        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            // The method is looked up by the argument types. A parameterless OnCollisionEnter,
            // which Unity accepts, is not found when a Collision is passed.
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
            try { method?.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    /// <summary>
    /// Runs a routine up to its first yield at once, then once a frame after the Updates: null waits
    /// a frame, a Coroutine waits for it to end, a WWW until its request is done.
    /// </summary>
    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        internal bool done;
        Coroutine(IEnumerator routine) { this.routine = routine; }

        internal static Coroutine Begin(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            c.Step();
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        /// <summary>
        /// Any other yielded value, such as WaitForSeconds, resumes the routine on the next frame
        /// instead of waiting as Unity does.
        /// </summary>
        internal bool Ready => routine.Current switch
        {
            Coroutine c => c.done,
            WWW w => w.isDone,
            _ => true
        };

        internal void Step()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { done = true; Debug.LogException(e); }
        }
    }
}
