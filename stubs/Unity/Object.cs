// Stand-in for the Unity engine's object model (objects, hierarchy, components, coroutines):
// written from the game's callers so its scripts can run here without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>Deferred to the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.destroys.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T FindObjectOfType<T>() where T : class => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : class =>
            Host.roots.ToArray().SelectMany(root => root.GetComponentsInChildren<T>()).ToArray();

        /// <summary>Copies the object, its children and components; fields that point inside the copied
        /// hierarchy point at the copy.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            MapCopies(original, map);
            // All instance fields are copied, private ones too, and a field holding anything but
            // an Object, array, generic list or event, such as a dictionary, keeps the very object
            // of the original; Unity copies only serialized fields, so such a field would get a
            // fresh value there.
            foreach (var (from, to) in map)
                for (Type t = from.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            foreach (Object o in map.Values)
            {
                o.destroyed = false;
                if (o is Component c) { c.awoken = c.live = c.started = false; c.routines = new List<Coroutine>(); }
            }
            // The copy keeps the original's name, whereas Unity appends "(Clone)" to it.
            var copy = (GameObject)map[original];
            copy.prefab = copy.kept = false;
            copy.transform._parent = null;
            copy.transform.SetParent(parent);
            return copy;
        }

        static void MapCopies(GameObject g, Dictionary<Object, Object> map)
        {
            map[g] = (Object)RuntimeHelpers.GetUninitializedObject(g.GetType());
            foreach (Component c in g.components) map[c] = (Object)RuntimeHelpers.GetUninitializedObject(c.GetType());
            foreach (Transform child in g.transform.children) MapCopies(child.gameObject, map);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Events.UnityEventBase: return Activator.CreateInstance(value.GetType());
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map));
                    return newList;
                default: return value;
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool prefab, kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Host.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed &&
            (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : !prefab);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Host.Refresh(this);
        }

        /// <summary>Adds the [RequireComponent] types first; Awake and OnEnable run at once when active.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Host.Wake(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>Self first, then the children depth first, in hierarchy order.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive) where T : class
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Collect(found, includeInactive);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, live, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs up to the first yield at once; the rest in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            // This starts the coroutine even on an inactive object, where Unity refuses with an
            // error and starts nothing.
            if (Host.Step(coroutine)) routines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routines.Remove(routine);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        /// <summary>
        /// Takes one type; Unity's attribute also has constructors for two and three types.
        /// </summary>
        public RequireComponent(Type type) { this.type = type; }
    }

    public class MultilineAttribute : Attribute { }

    /// <summary>Every transform is a RectTransform; position adds the parent's, no rotation or scale math.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform parent { get => _parent; set => SetParent(value); }

        public void SetParent(Transform parent)
        {
            if (_parent != null) _parent.children.Remove(this); else Host.roots.Remove(gameObject);
            _parent = parent;
            if (parent != null) parent.children.Add(this); else if (!gameObject.prefab) Host.roots.Add(gameObject);
            Host.Refresh(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child's exact name matches; Unity's Find also takes a slash-separated path
        /// to deeper children.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(child => child.gameObject.name == name);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void Rotate(Vector3 eulers) => rotation.eulerAngles += eulers;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin, anchorMax, anchoredPosition;
        /// <summary>
        /// The rect sits at 0,0 with sizeDelta as its size, while in Unity it is placed around the
        /// pivot and its size also spans the anchors.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMin
        {
            // Halves sizeDelta as if the pivot were the centre, where Unity scales it by the set
            // pivot; the two agree only for a centred pivot.
            get => anchoredPosition - sizeDelta * 0.5f;
            set { Vector2 max = offsetMax; sizeDelta = max - value; anchoredPosition = (max + value) * 0.5f; }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f;
            set { Vector2 min = offsetMin; sizeDelta = value - min; anchoredPosition = (min + value) * 0.5f; }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction { public bool isDone; }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
