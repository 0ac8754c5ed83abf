// Stand-in for the Unity engine, which can't run here: only the members that src/, the start in
// example/ and the tests call, written from those callers. Engine holds the scene and runs its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Unlike Unity, which skips inactive objects here by default, this stub searches every
        /// object in the scene, active or not, in the order they were made.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in Engine.scene)
            {
                T found = gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.scene.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// This stub only sets the flag: Frame still calls Start and Update on the object's
        /// behaviours and no coroutine stops, while Unity stops both for an inactive object.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // The object itself first, then its children, depth first.
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too, where Unity's call without includeInactive looks
            // only at active ones.
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++)
            {
                found = transform.children[i].GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            // Unlike Unity, the transform is not taken out of an earlier parent's children, and a
            // null parent throws here instead of moving the object to the root.
            parent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(routine);
        }

        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(this, null);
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

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // max is left out.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    /// <summary>
    /// The scene and its frame loop. Each Frame moves the clock one fixed step and never sleeps; it
    /// calls Start once on each new behaviour, then every Update, then lets the coroutines go on.
    /// </summary>
    public static class Engine
    {
        const float FrameTime = 0.25f;
        static float time;
        internal static List<GameObject> scene = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();

        public static void NewScene()
        {
            scene = new List<GameObject>();
            routines = new List<Routine>();
            time = 0;
        }

        public static void Frame()
        {
            time += FrameTime;
            List<Routine> waiting = new List<Routine>(routines);
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in scene)
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.Call("Update");
            }
            foreach (Routine routine in waiting)
            {
                if (!routine.Step())
                {
                    routines.Remove(routine);
                }
            }
        }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static void StartCoroutine(IEnumerator body)
        {
            Routine routine = new Routine(body);
            if (routine.Step())
            {
                routines.Add(routine);
            }
        }

        class Routine
        {
            readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            object waitingOn;
            float resumeAt;

            public Routine(IEnumerator body)
            {
                stack.Push(body);
            }

            // Goes on to the next yield that waits; false once the routine has ended.
            public bool Step()
            {
                if ((waitingOn is WaitForSeconds && time < resumeAt) || (waitingOn is WaitUntil until && !until.predicate()))
                {
                    return true;
                }
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                    }
                    else if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                    }
                    else
                    {
                        waitingOn = top.Current;
                        if (waitingOn is WaitForSeconds wait)
                        {
                            resumeAt = time + wait.seconds;
                        }
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
