// Stand-in for Unity's API (UnityEngine): the objects of a scene, their components and their tree.
// Only the members that src/ and the player (stubs/Player) call, doing the real work.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal bool destroyed;

        public string name { get; set; }

        // A copy with its own components and children, a root until given a parent.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here; Unity also copies a component together with
            // its object.
            GameObject source = (GameObject)(Object)original;
            return (T)(Object)source.Copy(null, source.name + "(Clone)");
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Unity also destroys a single component this way; here anything but a GameObject
            // fails the cast.
            pendingDestroy.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            kept.Add((GameObject)target);
        }

        internal static void DestroyPending()
        {
            foreach (GameObject obj in pendingDestroy.ToArray())
                obj.DestroyNow();
            pendingDestroy.Clear();
        }

        // As in Unity, a destroyed object compares equal to null.
        static bool isNull(Object obj) => (object)obj == null || obj.destroyed;
        public static bool operator ==(Object a, Object b) => isNull(a) ? isNull(b) : (object)a == (object)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal Component CopyTo(GameObject owner)
        {
            // Unlike Unity, which points references inside the copied tree at the copies, every
            // field is copied as it is, so such references still point at the original.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class GameObject : Object
    {
        // Every object of the scene that is not destroyed, in the order it was made.
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            // Unity calls OnEnable or OnDisable on the scripts here; only the flag changes.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            // Unity calls Awake and OnEnable on a script added to an active object; nothing is
            // called here.
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        // This object first, then its active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null && child.gameObject.activeSelf)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            GameObject copy = new GameObject(copyName) { activeSelf = activeSelf };
            copy.transform.localScale = transform.localScale;
            copy.transform.position = transform.position;
            copy.transform.SetParent(parent);
            foreach (Component component in components)
                if (component != transform)
                    copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform, child.gameObject.name);
            return copy;
        }

        internal void DestroyNow()
        {
            transform.SetParent(null);
            destroyTree();
        }

        void destroyTree()
        {
            // Unity calls OnDestroy on the scripts; here they are only marked.
            destroyed = true;
            all.Remove(this);
            kept.Remove(this);
            foreach (Component component in components)
                component.destroyed = true;
            foreach (Transform child in transform.children)
                child.gameObject.destroyTree();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 position;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // Nothing is laid out here, so world and local positions are one.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentTransform)
                return;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
                child.SetParent(null);
        }

        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
                return;
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }
    }
}
