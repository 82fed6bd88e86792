// Stand-in for the Unity engine: only the members the game's scripts and its scene call.
// Engine.Frame is not Unity's: it is how the host runs the frames that Unity would run.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
    public class GameObject {
        public string name;
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only flips the flag; Unity also calls OnEnable or OnDisable on the object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            if (activeInHierarchy) Collect(found);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found) {
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Collect(found);
        }

        /// <summary>
        /// A method name no behaviour has is silently skipped here, while Unity's SendMessage by
        /// default logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) behaviour.Call(methodName, value);
        }

        // Instantiate: clones the hierarchy, then copies each component's serialized fields,
        // pointing references into the original hierarchy at the clone's parts.
        internal GameObject Clone(Dictionary<object, object> clones) {
            var clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            clones[this] = clone;
            clones[transform] = clone.transform;
            clone.transform.local = transform.local;
            clone.transform.rotation = transform.rotation;
            foreach (var component in components) {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                clones[component] = copy;
            }
            foreach (var child in transform.children) {
                var childClone = child.gameObject.Clone(clones).transform;
                childClone.SetParent(clone.transform);
                childClone.local = child.local;
            }
            return clone;
        }

        internal static void CopyFields(object original, object copy, Type upTo, Dictionary<object, object> clones) {
            for (var type = original.GetType(); type != upTo; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        field.SetValue(copy, CopyValue(field.GetValue(original), clones));
        }

        private static object CopyValue(object value, Dictionary<object, object> clones) {
            if (value is GameObject || value is Component) return clones.TryGetValue(value, out var clone) ? clone : value;
            if (value is Array array) {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), clones), i);
                return copy;
            }
            if (value is IList list) {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, clones));
                return copy;
            }
            if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly) {
                var copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, typeof(object), clones);
                return copy;
            }
            return value;
        }
    }

    public class Component {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Collider : Component {
    }

    public class Transform : Component {
        internal Vector3 local;
        internal List<Transform> children = new List<Transform>();
        public Quaternion rotation;
        private Transform parentTransform;

        public Transform parent {
            get => parentTransform;
            set => SetParent(value);
        }

        public Vector3 position {
            // World position is parent position plus local offset; parent rotation and scale are
            // ignored, unlike Unity's Transform.
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent) {
            var world = position;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Adds to the stored angles and moves nothing; in Unity, children turn with their parent.
        /// </summary>
        public void Rotate(Vector3 eulers) => rotation.eulerAngles += eulers;
    }

    public class MonoBehaviour : Component {
        private readonly HashSet<string> called = new HashSet<string>();

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);

        /// <summary>
        /// The clone keeps the original's name, where Unity appends (Clone). Its Awake waits for
        /// the next Engine.Frame instead of running inside Instantiate as in Unity.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var clones = new Dictionary<object, object>();
            var clone = original.Clone(clones);
            foreach (var pair in clones)
                if (pair.Key is Component && !(pair.Key is Transform)) GameObject.CopyFields(pair.Key, pair.Value, typeof(Component), clones);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        internal void Call(string methodName, object value = null) {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        internal bool FirstCall(string methodName) => called.Add(methodName) || methodName == "Update";
    }

    public static class Engine {
        // One frame: Awake once, then Start once, then Update, each a pass over the behaviours
        // active in the roots' hierarchies when the frame begins.
        public static void Frame(float deltaTime, params GameObject[] roots) {
            Time.deltaTime = deltaTime;
            var behaviours = roots.SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>()).ToArray();
            foreach (var methodName in new[] { "Awake", "Start", "Update" })
                foreach (var behaviour in behaviours)
                    if (behaviour.gameObject.activeInHierarchy && behaviour.FirstCall(methodName)) behaviour.Call(methodName);
        }
    }
}
