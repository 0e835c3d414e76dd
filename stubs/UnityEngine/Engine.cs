// Stands in for the Unity engine, which can't run here: game objects and their components, and the
// engine's own part (the scene, the frame loop and coroutines), with only what the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour)
            {
                Engine.Call(component, "Awake");
                Engine.Call(component, "OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Calls the method of that name on every script of this object, as Unity's messages do.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(script, methodName, value);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => gameObject.components.FirstOrDefault(type.IsInstanceOfType);
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        /// <summary>
        /// Includes components on inactive objects, unlike Unity's default, which skips inactive
        /// children.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            transform.Tree().SelectMany(node => node.gameObject.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.routines.RemoveAll(routine => routine.owner == this);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Adds only the parent's position, ignoring the parent's rotation, unlike Unity, which
            // transforms the local position through the parent.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        internal IEnumerable<Transform> Tree() => children.SelectMany(child => child.Tree()).Prepend(this);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Application
    {
        public static int loadedLevel { get; private set; }
        public static int levelCount = 1;

        public static void LoadLevel(int index)
        {
            // Clears the scene and builds the new level inside the call, unlike Unity, which
            // completes the load at the next frame.
            loadedLevel = index;
            Engine.scene.Clear();
            Engine.routines.Clear();
            Engine.buildLevel(index);
        }
    }

    // The engine's own part: the host sets buildLevel and steps the frames.
    public static class Engine
    {
        public static System.Action<int> buildLevel;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static int frame;
        static double now;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double until;
        }

        public static void Frame(float deltaTime = 1 / 60f)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            // Advances by the simulated frame time, unlike Unity, where realtimeSinceStartup
            // follows the real clock.
            Time.realtimeSinceStartup += deltaTime;
            var scripts = scene.Where(item => item.activeSelf).SelectMany(item => item.components)
                .OfType<MonoBehaviour>().Where(script => script.enabled).ToList();
            foreach (var script in scripts.Where(script => !script.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (var script in scripts)
                if (script.gameObject.activeSelf)
                    Call(script, "Update");
            foreach (var routine in routines.ToList())
                if (routines.Contains(routine) && Ready(routine))
                    Step(routine);
            Input.touches = new Touch[0];
            Input.keysDown.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static bool Ready(Routine routine)
        {
            switch (routine.body.Current)
            {
                case WaitForEndOfFrame _: return true;
                case WaitForSeconds _: return now >= routine.until - 1e-6;
                default: return routine.frame < frame;
            }
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.until = routine.body.Current is WaitForSeconds wait ? now + wait.seconds : now;
        }

        internal static void Call(object target, string method, object value = null)
        {
            var found = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(target, found.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}
