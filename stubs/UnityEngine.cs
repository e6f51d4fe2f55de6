// Stand-in for the Unity engine's core (UnityEngine, UnityEngine.SceneManagement). It is not the
// engine: it holds only the members the game's scripts call, and runs them by the engine's rules
// for objects, activation, messages, frames and coroutines. Physics and rendering are not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object does not compare equal to null here, unlike Unity, whose Object overloads
    /// == so that it does.
    /// </summary>
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation);
        }

        /// <summary>
        /// Copies the object with its tag, children and components, names the copy "name(Clone)"
        /// and wakes it up in the scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.CopyTo(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Awaken();
            return copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            // Only a GameObject is accepted, and removal sends no OnDestroy. Unity takes any
            // Object and calls OnDestroy on the scripts of an object that had been active.
            Engine.destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Engine.roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Active objects only.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.ActiveObjects().Find(o => o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return Engine.ActiveObjects().FindAll(o => o.CompareTag(tag)).ToArray();
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }

            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                Engine.Awaken(component);
            }

            return component;
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            // Deactivating sends no OnDisable here, unlike Unity, which calls it on scripts
            // leaving the active hierarchy.
            active = value;
            if (!wasActive)
            {
                Awaken();
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>
        /// A message that no component handles is dropped silently here. Unity's SendMessage logs
        /// an error by default when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Send(component, methodName, value);
            }
        }

        /// <summary>
        /// Runs Awake (the first time) and OnEnable on this object and its active children, and
        /// queues their Start, when the object is active in the hierarchy.
        /// </summary>
        internal void Awaken()
        {
            if (!activeInHierarchy)
            {
                return;
            }

            foreach (Component component in components.ToArray())
            {
                Engine.Awaken(component);
            }

            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Awaken();
            }
        }

        internal GameObject CopyTo(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.tag = tag;
            copy.active = active;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components)
            {
                copy.components.Add(component.CopyTo(copy));
            }

            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTo(copy.transform);
            }

            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyTo(GameObject owner)
        {
            // This is a shallow copy, so references into the original's hierarchy and list fields
            // are shared with the original. Unity's Instantiate points such references at the
            // matching parts of the copy.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            Behaviour behaviour = copy as Behaviour;
            if (behaviour != null)
            {
                behaviour.awoken = false;
                behaviour.started = false;
            }

            return copy;
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// World position is the parent's position plus the local one; rotation and scale do not
    /// reach the children.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // Unity would also apply the parent's rotation and scale to this sum.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Detach();
            parent = newParent;
            if (parent == null)
            {
                Engine.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }

            position = worldPosition;
        }

        internal void Detach()
        {
            if (parent == null)
            {
                Engine.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }

            parent = null;
        }
    }

    /// <summary>
    /// This is a separate component here. In Unity, RectTransform derives from Transform and
    /// replaces the object's Transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(d * a.x, d * a.y, d * a.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize;

        /// <summary>
        /// The camera of the first active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject camera = Engine.ActiveObjects().Find(o => o.CompareTag("MainCamera") && o.GetComponent<Camera>() != null);
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// The size is fixed at 1080x1920 until SetResolution is called, whereas Unity reports the
        /// real screen or window size.
        /// </summary>
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The fullscreen argument is ignored here.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept, and they are never written to storage, unlike Unity, which keeps
        /// PlayerPrefs between runs.
        /// </summary>
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        private readonly IEnumerator routine;
        private Coroutine waitFor;
        private double resumeAt;
        private int lastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// Never twice in one frame; after yield null the next frame, after WaitForSeconds the
        /// first frame its time has passed, after a Coroutine the frame after that one ended.
        /// </summary>
        internal bool Ready
        {
            get { return Engine.frameCount > lastFrame && (waitFor == null ? Engine.time + 1e-6 >= resumeAt : waitFor.done); }
        }

        internal void Advance()
        {
            lastFrame = Engine.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }

            WaitForSeconds wait = routine.Current as WaitForSeconds;
            waitFor = routine.Current as Coroutine;
            resumeAt = Engine.time + (wait == null ? 0 : wait.seconds);
        }
    }

    /// <summary>
    /// Stand-in only: what the engine calls a collision with another object; the host delivers it
    /// with SendMessage("OnCollisionEnter", collision).
    /// </summary>
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Stand-in only: the engine's player loop, which the host steps one frame at a time; game time
    /// advances 1/60 s a frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<Behaviour> starts = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;

        internal static int frameCount { get; private set; }

        internal static double time
        {
            get { return frameCount / 60.0; }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// One frame: pending Starts, Update, coroutine steps, then the frame's Destroys and scene
        /// load.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            while (starts.Count > 0)
            {
                Behaviour behaviour = starts[0];
                starts.RemoveAt(0);
                if (!behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start", null);
                }
            }

            foreach (GameObject gameObject in ActiveObjects())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is Behaviour && ((Behaviour)component).started)
                    {
                        Send(component, "Update", null);
                    }
                }
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && !coroutine.owner.gameObject.destroyed && coroutine.Ready)
                {
                    coroutine.Advance();
                }
            }

            coroutines.RemoveAll(c => c.done || c.owner.gameObject.destroyed);
            foreach (GameObject gameObject in destroyed.ToArray())
            {
                Remove(gameObject);
            }

            destroyed.Clear();
            if (SceneManagement.SceneManager.pending >= 0)
            {
                SceneManagement.SceneManager.Load();
            }
        }

        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddActive(root, found);
            }

            return found;
        }

        private static void AddActive(GameObject gameObject, List<GameObject> found)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            found.Add(gameObject);
            foreach (Transform child in gameObject.transform.children)
            {
                AddActive(child.gameObject, found);
            }
        }

        internal static void Remove(GameObject gameObject)
        {
            gameObject.transform.Detach();
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void Awaken(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (loading || behaviour == null)
            {
                return;
            }

            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake", null);
            }

            Send(behaviour, "OnEnable", null);
            if (!behaviour.started && !starts.Contains(behaviour))
            {
                starts.Add(behaviour);
            }
        }

        /// <summary>
        /// Calls the component's method of that name, private or public, when it has one.
        /// </summary>
        internal static void Send(Component target, string methodName, object value)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutine.Advance();
            if (!coroutine.done)
            {
                coroutines.Add(coroutine);
            }

            return coroutine;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static int pending = -1;
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>
        /// Stand-in only: the code that builds the scene of that build index, as the engine's
        /// build settings list the scenes.
        /// </summary>
        public static void Register(int sceneBuildIndex, Action build)
        {
            builders[sceneBuildIndex] = build;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        /// <summary>
        /// Destroys every object, builds the scene with no messages sent, then wakes its active
        /// objects in the order they were made.
        /// </summary>
        internal static void Load()
        {
            int index = pending;
            pending = -1;
            foreach (GameObject root in Engine.roots.ToArray())
            {
                Engine.Remove(root);
            }

            Engine.loading = true;
            builders[index]();
            Engine.loading = false;
            foreach (GameObject root in Engine.roots.ToArray())
            {
                root.Awaken();
            }
        }
    }
}
