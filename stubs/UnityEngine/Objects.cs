// Stand-in for the Unity engine: objects, their components and scripts, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake();
            return copy;
        }

        public static void Destroy(Object obj) {
            Engine.destroyed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target) {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return Engine.Shown().SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) {
            return Engine.Shown().FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        /// Awake is not called here; it waits for Engine.Wake, unlike Unity, which calls Awake at
        /// once on a new script of an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
            if (value) {
                Engine.Wake();
            } else {
                foreach (MonoBehaviour script in Tree().SelectMany(o => o.components).OfType<MonoBehaviour>()) {
                    script.StopAllCoroutines();
                }
            }
        }

        internal IEnumerable<GameObject> Tree() {
            return transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
        }

        internal GameObject Copy(Transform parent) {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components) {
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Send(string message, object argument) {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList()) {
                script.Call(message, argument);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            // Inactive children are searched too, unlike Unity, which by default skips them.
            return gameObject.Tree().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        public bool TryGetComponent<T>(out T component) {
            component = GetComponent<T>();
            return component != null;
        }

        internal virtual Component CopyTo(GameObject owner) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent {
            get => parentTransform;
            // Keeps localPosition, so the world position moves with the new parent, unlike Unity,
            // where setting parent keeps the world position.
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position {
            // Uses only the parents' positions and scales, ignoring rotation, unlike Unity.
            get => parent == null ? localPosition : parent.position + Scale(localPosition, parent.localScale, 1);
            set => localPosition = parent == null ? value : Scale(value - parent.position, parent.localScale, -1);
        }

        private static Vector3 Scale(Vector3 v, Vector3 by, int power) {
            return new Vector3(v.x * MathF.Pow(by.x, power), v.y * MathF.Pow(by.y, power), v.z * MathF.Pow(by.z, power));
        }
    }

    public class MonoBehaviour : Component {
        internal bool awake, started;
        private List<Routine> routines = new List<Routine>();

        private class Routine {
            public IEnumerator body;
            public int frame;
            public float until;
        }

        public void StartCoroutine(IEnumerator body) {
            Routine routine = new Routine { body = body };
            routines.Add(routine);
            Advance(routine);
        }

        public void StartCoroutine(string methodName) {
            StartCoroutine((IEnumerator)Call(methodName));
        }

        public void StopAllCoroutines() {
            routines.Clear();
        }

        private void Advance(Routine routine) {
            routine.frame = Engine.frame;
            if (!routine.body.MoveNext()) {
                routines.Remove(routine);
            } else {
                routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            }
        }

        internal void RunCoroutines() {
            foreach (Routine routine in routines.ToList()) {
                if (routines.Contains(routine) && routine.frame < Engine.frame && Time.time >= routine.until) {
                    Advance(routine);
                }
            }
        }

        internal object Call(string method, params object[] arguments) {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : arguments, null);
        }

        internal override Component CopyTo(GameObject owner) {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
            copy.routines = new List<Routine>();
            return copy;
        }
    }

    public class WaitForSeconds {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class SerializeField : Attribute {
    }

    public class TextAreaAttribute : Attribute {
        public TextAreaAttribute(int minLines, int maxLines) {
        }
    }
}
