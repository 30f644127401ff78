// A stand-in for Unity's engine, not the engine: objects, components, the hierarchy and
// Instantiate, with just the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int count;
        internal readonly int id = ++count;
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { if (Alive(obj)) Engine.destroyQueue.Add(obj); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.scene)
            {
                if (!Alive(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is T t && Alive(c)) found.Add(t);
            }
            return found.ToArray();
        }

        /// <summary>
        /// Copies the whole hierarchy into the scene, names the copy original name + "(Clone)", and
        /// points references inside the hierarchy at the copies; each List field gets a new list.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            GameObject copy;
            try
            {
                copy = Clone(source, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally { Engine.building--; }
            copy.name = source.name + "(Clone)";
            // Only OnEnable runs on the copy here; Unity also calls Awake on each new component at
            // this point.
            Engine.Enable(copy);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.active = source.active;
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.angle = from.angle;
            to.localScale = from.localScale;
            if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in from.children)
            {
                Clone(child.gameObject, map).transform.SetParent(to, false);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones too; Unity's
                // Instantiate copies only serialized fields and leaves the rest as a new component
                // starts them.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        internal static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Events.UnityEventBase e) return e.Copy(x => MapValue(x, map));
            // Only generic lists get a new list; an array is not generic, so it falls through and
            // the copy shares the same array, while Unity gives the copy its own array.
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // A dictionary is copied with its entries here; Unity does not serialize dictionaries,
            // so its copy keeps whatever the new component starts with.
            if (value is IDictionary dict) return Activator.CreateInstance(value.GetType(), dict);
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public bool CompareTag(string t) { return go.CompareTag(t); }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null)); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public static void print(object message) { Console.Error.WriteLine(message); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal readonly bool inScene;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        /// <summary>Joins the loaded scene, unless a prefab is being built.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Transform t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            inScene = Engine.prefabMode == 0;
            if (inScene) Engine.scene.Add(this);
            foreach (Type type in types) if (type != typeof(RectTransform) && type != typeof(Transform)) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && Alive(c)) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && Alive(c));
        }

        /// <summary>Itself first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.active) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Public List fields start as empty lists, as Unity's serializer gives them.</summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) == null && typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.IsGenericType)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            components.Add(c);
            if (inScene && Engine.building == 0 && activeInHierarchy) Engine.Send(c, "OnEnable");
            return c;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!inScene || Engine.building > 0 || was == activeInHierarchy) return;
            // Deactivating only stops the coroutines of objects now inactive; no OnDisable is sent
            // here, while Unity sends OnDisable to each affected MonoBehaviour.
            if (value) Engine.Enable(this);
            else Engine.StopInactive();
        }

        /// <summary>Only active objects of the loaded scene are found.</summary>
        public static GameObject Find(string name)
        {
            // The name must match exactly; Unity's GameObject.Find also takes a path, such as a
            // parent and a child name joined by a slash.
            return Engine.scene.FirstOrDefault(g => Alive(g) && g.name == name && g.activeInHierarchy);
        }
    }

    /// <summary>
    /// Local values: position, a turn about z, scale. World = parent's world transform of them
    /// (scale, then turn, then move).
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, WorldAngle()); }
            // Only the z turn is kept: the getter gives 0 for x and y and the setter drops them,
            // where Unity keeps a full 3D rotation.
            set { angle = value.z - (parent == null ? 0 : parent.WorldAngle()); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        internal float WorldAngle() { return angle + (parent == null ? 0 : parent.WorldAngle()); }

        public Vector3 TransformPoint(Vector3 v)
        {
            float r = angle * Mathf.PI / 180, sx = v.x * localScale.x, sy = v.y * localScale.y;
            var local = new Vector3(
                localPosition.x + sx * (float)Math.Cos(r) - sy * (float)Math.Sin(r),
                localPosition.y + sx * (float)Math.Sin(r) + sy * (float)Math.Cos(r),
                localPosition.z + v.z * localScale.z);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (parent != null) v = parent.InverseTransformPoint(v);
            float r = -angle * Mathf.PI / 180, dx = v.x - localPosition.x, dy = v.y - localPosition.y;
            float x = dx * (float)Math.Cos(r) - dy * (float)Math.Sin(r), y = dx * (float)Math.Sin(r) + dy * (float)Math.Cos(r);
            return new Vector3(Div(x, localScale.x), Div(y, localScale.y), Div(v.z - localPosition.z, localScale.z));
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>By default the world position, turn and scale stay.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float world = WorldAngle();
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            angle = world - (parent == null ? 0 : parent.WorldAngle());
            Vector3 p = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
            localScale = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
        }
    }

    /// <summary>A UI object's transform.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
