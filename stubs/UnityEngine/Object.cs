// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform. Objects live in the Player's lists; messages are called by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Quad }
    public enum HideFlags { None, HideInHierarchy }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags;

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && Dead(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj, float t = 0f) { Player.destroyQueue.Add((obj, Player.time + t)); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            // Walks up to the root and keeps it, unlike Unity, which keeps only root objects and
            // warns for others.
            var t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // The cast means only a GameObject can be copied here, whereas Unity also accepts a
            // component and copies its object.
            var copy = ((GameObject)original).CloneTree(null, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Activate();
            return copy;
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Player.components.OfType<T>().FirstOrDefault(c => (c as Component).gameObject.activeInHierarchy);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            Player.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            // Turning an object off calls nothing here, unlike Unity, which sends OnDisable to its
            // enabled behaviours.
            if (active == value) return;
            active = value;
            if (value) Activate();
        }

        // Awake (once) and OnEnable for every behaviour of the active subtree.
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) mb.Wake();
            foreach (var child in transform.children.ToArray()) child.gameObject.Activate();
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Player.components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Wake();
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                    if (Player.Has(mb, methodName)) { received = true; Player.Call(mb, methodName, value); }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, 0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f) };
            go.AddComponent<MeshRenderer>();
            go.AddComponent<MeshCollider>();
            return go;
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches, whereas Unity also accepts a path with slashes.
            return Player.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                // Every field is copied here, private ones included, while Unity copies only
                // serialized fields and leaves the rest at their defaults. Unity also remaps
                // references held in arrays and lists, while the loop in Instantiate remaps only
                // fields that hold an Object directly.
                var cc = (Component)c.ShallowCopy();
                if (cc is MonoBehaviour mb) mb.awoken = mb.started = false;
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.DestroyNow();
            transform.SetParent(null, false);
            destroyed = true;
            Player.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Only OnDestroy is sent, whereas Unity first sends OnDisable to a behaviour that is
            // enabled and active.
            if (this is MonoBehaviour mb && mb.awoken) Player.Call(mb, "OnDestroy", null);
            destroyed = true;
            gameObject.components.Remove(this);
            Player.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so switching it sends neither OnEnable nor OnDisable, unlike the
        /// Unity property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken) { awoken = true; Player.Call(this, "Awake", null); }
            if (enabled && !destroyed) Player.Call(this, "OnEnable", null);
        }

        public void StartCoroutine(IEnumerator routine) { Player.StartRoutine(this, routine, null); }
        public void StartCoroutine(string methodName) { Player.StartRoutine(this, (IEnumerator)Player.Call(this, methodName, null), methodName); }

        public void StopCoroutine(string methodName)
        {
            foreach (var r in Player.routines) if (r.owner == this && r.name == methodName) r.done = true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = newParent == null ? scale : Vector3.Scale(scale, Vector3.Reciprocal(newParent.lossyScale));
        }

        /// <summary>
        /// Only direct children with the exact name are found, whereas Unity's Transform.Find also
        /// follows a path such as a/b.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }

        internal Vector3 TransformPoint(Vector3 local) { return position + rotation * Vector3.Scale(lossyScale, local); }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            return Vector3.Scale(Quaternion.Inverse(rotation) * (world - position), Vector3.Reciprocal(lossyScale));
        }
    }
}
