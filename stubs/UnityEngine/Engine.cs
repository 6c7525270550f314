// Stand-in for the Unity engine: the frame loop, scenes, time, input, camera, animator and UI text.
// The host (example/) registers a builder for each scene, since the scene files are not in the project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Engine {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        internal static int frame;
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static string next;
        private static bool loading;

        public static IEnumerable<GameObject> Shown() {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        public static GameObject Prefab(GameObject original) {
            objects.RemoveAll(o => original.Tree().Contains(o));
            return original;
        }

        public static void Reset() {
            objects.Clear();
            destroyed.Clear();
            Physics.touching.Clear();
            scene = next = null;
            Time.time = 0;
            Time.timeScale = 1;
            Input.keys.Clear();
            Input.vertical = 0;
            Input.mouseDown = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.quitRequested = false;
        }

        public static void Step() {
            frame++;
            Start();
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            if (Time.timeScale > 0) {
                // One FixedUpdate and one physics step run on every frame here, unlike Unity,
                // which runs as many as the elapsed time needs, possibly none.
                Send("FixedUpdate");
                Physics.Step();
            }
            Send("Update");
            foreach (MonoBehaviour script in Scripts()) {
                script.RunCoroutines();
            }
            Send("LateUpdate");
            Finish();
            Input.mouseDown = false;
        }

        internal static void Wake() {
            if (loading) {
                return;
            }
            foreach (MonoBehaviour script in Scripts().Where(s => !s.awake)) {
                script.awake = true;
                script.Call("Awake");
            }
        }

        private static List<MonoBehaviour> Scripts() {
            return Shown().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        private static void Start() {
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started)) {
                script.started = true;
                script.Call("Start");
            }
        }

        private static void Send(string message) {
            foreach (MonoBehaviour script in Scripts().Where(s => s.started)) {
                if (script.gameObject.activeInHierarchy) {
                    script.Call(message);
                }
            }
        }

        private static void Finish() {
            foreach (Object target in destroyed.ToList()) {
                if (target is Component component) {
                    component.gameObject.components.Remove(component);
                } else {
                    GameObject gone = (GameObject)target;
                    objects.RemoveAll(o => gone.Tree().Contains(o));
                    gone.transform.parent = null;
                }
            }
            destroyed.Clear();
            if (next != null) {
                objects.RemoveAll(o => !o.kept);
                scene = next;
                next = null;
                loading = true;
                scenes[scene]();
                loading = false;
                Wake();
                Finish();
                Start();
            }
        }
    }

    public static class Time {
        public static float timeScale = 1, time, deltaTime;
        public static readonly float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { A, D, Space }

    public static class Input {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool mouseDown;
        public static float vertical;
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        /// <summary>
        /// Any axis other than Vertical gives 0 in this stub, unlike Unity, which reads each axis
        /// set up in its input manager and throws for an unknown name.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Vertical" ? vertical : 0;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application {
        public static bool quitRequested;

        /// <summary>
        /// Only sets a flag that Game.Run checks, unlike Unity, which closes the running
        /// application.
        /// </summary>
        public static void Quit() {
            quitRequested = true;
        }
    }

    public class Camera : Component {
        public const float Width = 800, Height = 600, PixelsPerUnit = 300;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Width / 2) / PixelsPerUnit, centre.y + (position.y - Height / 2) / PixelsPerUnit, centre.z + position.z);
        }
    }

    public class Animator : Component {
        public string trigger;
        public readonly HashSet<string> given = new HashSet<string>();

        public void SetTrigger(string name) {
            trigger = name;
            given.Add(name);
        }
    }

    public class SpriteRenderer : Component {
        public Bounds bounds;
    }

    public static class Gizmos {
        public static Color color;

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) {
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(string sceneName) {
            Engine.next = sceneName;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
    }
}
