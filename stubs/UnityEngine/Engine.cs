// A stand-in for the Unity engine, the game's host, which is not rebuilt here: only the types and
// members that the game's scripts call, enough for them to run. Engine is the host's side of it:
// it builds each scene through the code registered for its name and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Removes an object with its children and components; from then on it equals null.</summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                Engine.objects.Remove(gameObject);
                gameObject.components.ForEach(component => component.destroyed = true);
                gameObject.transform.children.ForEach(child => Destroy(child.gameObject));
            }
        }

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object obj && this == obj;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool activeSelf = true, kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>Only active objects are found.</summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    /// <summary>Parents do not move their children here: localPosition is the world position too.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>Yaw turns about y, then pitch about x, down for a positive angle.</summary>
        public Vector3 forward
        {
            get
            {
                double pitch = rotation.eulerAngles.x * Math.PI / 180, yaw = rotation.eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Cos(pitch) * Math.Sin(yaw)), (float)-Math.Sin(pitch), (float)(Math.Cos(pitch) * Math.Cos(yaw)));
            }
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent.children.Add(this);
        }

        /// <summary>Children count in the order they were added, inactive ones too.</summary>
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path) =>
            path.Split('/').Aggregate(this, (found, part) => found?.children.FirstOrDefault(child => child.gameObject.name == part));
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs to the first yield at once; the frames resume it later. A destroyed behaviour can't start one.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (destroyed)
            {
                throw new InvalidOperationException("The " + GetType().Name + " has been destroyed but is still used.");
            }
            Routine started = new Routine { owner = this, steps = routine };
            if (started.Step())
            {
                Engine.routines.Add(started);
            }
        }

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        float wait;

        /// <summary>Goes on to the next yield once its wait is over; false when it has ended or its object is gone.</summary>
        internal bool Step()
        {
            if (owner == null)
            {
                return false;
            }
            if ((wait -= Time.deltaTime) > 0)
            {
                return true;
            }
            if (!steps.MoveNext())
            {
                return false;
            }
            wait = steps.Current is WaitForSeconds delay ? delay.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation { }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) => Engine.next = name;

        public static AsyncOperation LoadLevelAsync(int index)
        {
            Engine.next = Engine.scenes[index].name;
            return new AsyncOperation();
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.frameSeconds * timeScale;
    }

    /// <summary>The host's side: the scenes in the build's order, and the frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static List<(string name, Action build)> scenes;
        internal static string next;
        internal static float frameSeconds;

        /// <summary>Starts a new world with these scenes, the first being build scene 0, and loads that one.</summary>
        public static void Start(params (string name, Action build)[] buildScenes)
        {
            objects.ToList().ForEach(Object.Destroy);
            routines.Clear();
            Time.timeScale = 1;
            Input.touches = new Touch[0];
            scenes = buildScenes.ToList();
            Load(scenes[0].name);
        }

        /// <summary>
        /// Start for behaviours new on active objects, Update for all of them, then the coroutines; a
        /// scene asked for loads at the end of the frame.
        /// </summary>
        public static void Frame(float seconds)
        {
            frameSeconds = seconds;
            List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                .OfType<MonoBehaviour>().Where(behaviour => behaviour.enabled).ToList();
            foreach (MonoBehaviour behaviour in live.Where(behaviour => !behaviour.started).ToList())
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in live.Where(behaviour => behaviour != null))
            {
                behaviour.Call("Update");
            }
            foreach (Routine routine in routines.ToList().Where(routine => !routine.Step()))
            {
                routines.Remove(routine);
            }
            if (next != null)
            {
                Load(next);
            }
        }

        static void Load(string name)
        {
            next = null;
            objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Object.Destroy);
            Application.loadedLevelName = name;
            scenes.First(scene => scene.name == name).build();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Application.loadedLevelName };
    }
}
