// Stand-in for the Unity engine: objects, components, coroutines and the player loop, with only the members the game's scripts call and what a host needs to run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>
        /// Acts at once here: a GameObject leaves the scene list and gets OnDestroy immediately,
        /// and a component is only marked. Unity defers destruction to the frame's end and also
        /// destroys children.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                SceneManager.objects.Remove(go);
                go.SendMessage("OnDestroy");
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in SceneManager.objects.ToArray())
                if (go.activeInHierarchy)
                    found.AddRange(go.GetComponents<T>());
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => SceneManager.objects.Find(go => go.name == name && go.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a component calls no Awake or OnEnable.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

        public T[] GetComponents<T>() where T : Component => components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        /// <summary>
        /// A method the behaviour lacks is skipped silently, whereas Unity's SendMessage by default
        /// logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                PlayerLoop.Call(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(coroutine);
            PlayerLoop.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => PlayerLoop.coroutines.RemoveAll(c => c.routine == routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class YieldInstruction { }

    public class AsyncOperation : YieldInstruction { }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        System.Numerics.Quaternion rotation = System.Numerics.Quaternion.Identity;

        public Transform parent { get; private set; }
        public Vector3 position { get; set; }
        /// <summary>
        /// Equals the world position whatever the parent; in Unity it is relative to the parent.
        /// </summary>
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 forward => Vector3.Rotate(rotation, new Vector3(0, 0, 1));
        public Vector3 right => Vector3.Rotate(rotation, new Vector3(1, 0, 0));
        public Vector3 up => Vector3.Rotate(rotation, Vector3.up);

        public Vector3 localEulerAngles
        {
            set => rotation = System.Numerics.Quaternion.CreateFromYawPitchRoll(Radians(value.y), Radians(value.x), Radians(value.z));
        }

        public void SetParent(Transform parent)
        {
            this.parent = parent;
            parent.children.Add(this);
        }

        public void Rotate(Vector3 axis, float angle) => rotation *= AngleAxis(angle, axis);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            System.Numerics.Quaternion turn = AngleAxis(angle, axis);
            position = point + Vector3.Rotate(turn, position - point);
            rotation = turn * rotation;
        }

        static float Radians(float degrees) => degrees * MathF.PI / 180f;

        static System.Numerics.Quaternion AngleAxis(float angle, Vector3 axis) =>
            System.Numerics.Quaternion.CreateFromAxisAngle(System.Numerics.Vector3.Normalize(new System.Numerics.Vector3(axis.x, axis.y, axis.z)), Radians(angle));
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera counts, and with none this throws. Unity takes the first enabled camera
        /// tagged MainCamera, or null.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>()[0];
    }

    public class Light : Behaviour { }

    public class Collider : Component { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Loads only text, from a .txt file beside the program, or gives null. Unity loads
            // assets built into the player.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed sixtieth of a second, added to time each frame. Unity measures it instead.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static float time;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    // The host's side: each frame loads a requested scene, calls Start once and Update on active, enabled behaviours, then steps coroutines.
    public static class PlayerLoop
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void Frame()
        {
            SceneManager.LoadRequested();
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.enabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (behaviour.enabled)
                    Call(behaviour, "Update");
            StepAll(false);
            StepAll(true);
            Time.time += Time.deltaTime;
        }

        internal static void Call(MonoBehaviour behaviour, string methodName, object value = null)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static void StepAll(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy || coroutine.owner.destroyed)
                    coroutines.Remove(coroutine);
                else if (coroutine.routine.Current is WaitForEndOfFrame == endOfFrame && Time.time >= coroutine.resumeAt)
                    Step(coroutine);
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                    coroutines.Remove(coroutine);
                else if (coroutine.routine.Current is WaitForSeconds wait)
                    coroutine.resumeAt = Time.time + wait.seconds;
            }
            catch (Exception e)
            {
                coroutines.Remove(coroutine);
                Console.Error.WriteLine(e);
            }
        }
    }
}
