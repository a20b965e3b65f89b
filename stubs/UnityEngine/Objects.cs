// Stand-in for the Unity engine's objects: Object, GameObject, components, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None, HideAndDontSave = 61 }
    public enum Space { World, Self }

    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }
        internal virtual bool Dead => destroyed;

        public static implicit operator bool(Object o) => !(o is null) && !o.Dead;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.Dead, bn = b is null || b.Dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b && this == b;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var t = Copy(original, position);
            Transform of(Object o) => o is GameObject g ? g.transform : ((Component)o).transform;
            of(t).rotation = rotation;
            return t;
        }

        static T Copy<T>(T original, Vector3? position) where T : Object
        {
            GameObject go = original is GameObject g ? g : ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Engine.CopyHierarchy(go, null, map);
            if (position.HasValue) copy.transform.position = position.Value;
            Engine.Wake(copy);
            return (T)map[original];
        }

        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DontDestroyOnLoad(Object o) => (o is GameObject g ? g : ((Component)o).gameObject).keep = true;
        public static T FindObjectOfType<T>() where T : Object => (T)Engine.Live(typeof(T)).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var all = Engine.Live(type).ToArray();
            var array = Array.CreateInstance(type, all.Length);
            Array.Copy(all, array, all.Length);
            return (Object[])array;
        }
    }

    public sealed class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        internal bool active = true, keep, prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every new object gets a RectTransform as its transform, where Unity gives a plain
            // Transform to objects outside a UI, so code that tests for RectTransform finds one on
            // every object here.
            transform = (Transform)AddComponent(typeof(RectTransform));
            Engine.objects.Add(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !Dead && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal override bool Dead => destroyed;
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is MonoBehaviour) Serialized(c);
            components.Add(c);
            Engine.Added(c);
            return c;
        }
        /// <summary>As Unity's serializer leaves them: no serialized string, list, array or [Serializable] object is null.</summary>
        static void Serialized(object o)
        {
            for (var t = o.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(o) != null || f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (Attribute.IsDefined(ft, typeof(SerializableAttribute)) && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(ft);
                        f.SetValue(o, value);
                    }
                }
        }

        public T GetComponent<T>()
        {
            if (!typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsInterface)
                throw new ArgumentException("GetComponent requires that the requested component '" + typeof(T).Name + "' derives from MonoBehaviour or Component or is an interface.");
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }
        public IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                return Engine.objects.Where(o => o.transform.parent == null && o.name == parts[0] && o.activeInHierarchy)
                    .Select(o => o.transform.Find(parts[1])).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
            }
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Dead => destroyed || gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public Coroutine StartCoroutine(string methodName) =>
            Engine.Start(this, (IEnumerator)GetType().GetMethod(methodName, Engine.Flags).Invoke(this, null));
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invoker { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Rotation is a plain field that neither follows the parent's rotation nor moves the
        /// children, whereas in Unity rotation is world-space and changes with the parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 position
        {
            // World position is just the sum of local positions up the parent chain, with parent
            // rotation and scale ignored, unlike Unity. For example, a child at local (1, 0, 0)
            // under a parent at (2, 3, 0) with scale 2 is at (3, 3, 0) here but at (4, 3, 0) in
            // Unity.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.Dead);
                if (t == null) return null;
            }
            return t;
        }
        public void Translate(float x, float y, float z) => localPosition += new Vector3(x, y, z);
        public void Translate(Vector3 v) => localPosition += v;
        /// <summary>
        /// The angles are simply added to the stored Euler angles and relativeTo is ignored, so
        /// Self and World rotate alike. Unity composes the rotations in the chosen space.
        /// </summary>
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) =>
            rotation = Quaternion.Euler(rotation.eulerAngles.x + x, rotation.eulerAngles.y + y, rotation.eulerAngles.z + z);
        public IEnumerator GetEnumerator() => children.Where(c => !c.Dead).ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, sizeDelta, anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException(string message) : base(message) { } }
}
