// Stands in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Fake null: a destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();
        }

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || Engine.pendingDestroy.Contains(obj)) {
                return;
            }
            Engine.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// The rotation argument is ignored here, while Unity applies it to the copy. The position
        /// goes to localPosition, which is the world position because the copy has no parent.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            foreach (var pair in map) {
                if (pair.Key is Component) {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.transform.localPosition = position;
            copy.SendEnableToSubtree();
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) {
                copy.transform.Attach(parent);
            }
            foreach (Component c in source.components.ToList()) {
                if (c is Transform) {
                    continue;
                }
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in source.transform.children.ToList()) {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Copies every field value; a reference into the original's hierarchy points into the copy.
        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Every field without NonSerialized is copied, private ones lacking
                    // SerializeField included, whereas Unity's clone leaves such fields at their
                    // defaults.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) {
                        continue;
                    }
                    object value = f.GetValue(source);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) {
                        value = mapped;
                    } else if (value is Object[] array) {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++) {
                            if (copy[i] is Object e && map.TryGetValue(e, out Object m)) {
                                copy[i] = m;
                            }
                        }
                        value = copy;
                    }
                    f.SetValue(target, value);
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (Type t in componentTypes) {
                if (!typeof(Transform).IsAssignableFrom(t)) {
                    AddComponent(t);
                }
            }
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string otherTag) { return tag == otherTag; }

        public void SetActive(bool value)
        {
            if (active == value) {
                return;
            }
            List<Behaviour> subtree = GetComponentsInTree<Behaviour>();
            var before = subtree.Select(b => b.isActiveAndEnabled).ToList();
            active = value;
            for (int i = 0; i < subtree.Count; i++) {
                if (before[i] != subtree[i].isActiveAndEnabled) {
                    subtree[i].SendEnabled(value);
                }
            }
        }

        internal void SendEnableToSubtree()
        {
            foreach (Behaviour b in GetComponentsInTree<Behaviour>()) {
                if (b.isActiveAndEnabled) {
                    b.SendEnabled(true);
                }
            }
        }

        internal List<T> GetComponentsInTree<T>()
        {
            var list = components.OfType<T>().ToList();
            foreach (Transform child in transform.children) {
                list.AddRange(child.gameObject.GetComponentsInTree<T>());
            }
            return list;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            if (c is Behaviour b && b.isActiveAndEnabled) {
                b.SendEnabled(true);
            }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            var list = components.OfType<T>().ToList();
            foreach (Transform child in transform.children) {
                if (child.gameObject.activeInHierarchy) {
                    list.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        /// <summary>
        /// Only the getter is overridden, so setting a component's name writes its own field and
        /// leaves the owner's name unchanged, unlike Unity, where it renames the game object.
        /// </summary>
        public override string name { get { return owner.name; } }

        public bool CompareTag(string otherTag) { return owner.tag == otherTag; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool everEnabled;

        public bool enabled
        {
            get { return isEnabled; }
            set {
                bool before = isActiveAndEnabled;
                isEnabled = value;
                if (owner != null && before != isActiveAndEnabled) {
                    SendEnabled(value);
                }
            }
        }

        internal bool isActiveAndEnabled { get { return isEnabled && !destroyed && owner != null && owner.activeInHierarchy; } }

        internal void SendEnabled(bool value)
        {
            everEnabled |= value;
            Engine.Send(this, value ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        // No rotation or scale in the hierarchy: a child's position is its parent's plus its own.
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
            }
            parentTransform = null;
            if (newParent != null) {
                Attach(newParent);
            }
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        /// <summary>
        /// Matches only a direct child's exact name, while Unity also accepts a slash-separated
        /// path to deeper descendants.
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => c.name == childName); }

        public Transform GetChild(int index) { return children[index]; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect is centred as if the pivot were (0.5, 0.5). Unity offsets the rect by the
        /// pivot, which this stub does not hold.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class FormerlySerializedAs : System.Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}
