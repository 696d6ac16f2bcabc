// Stand-in for the Unity engine: objects, components, behaviours and coroutines. Only what the
// scripts in src/, the start and the tests call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // == compares liveness, as in Unity; Equals stays reference equality

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal virtual bool Destroyed => false;

        /// <summary>
        /// A destroyed object equals null, so the scripts' singletons see a destroyed instance as gone.
        /// </summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && !o.Destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.Awaken();
            return clone;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj) => Host.destroyQueue.Add(obj);

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool Kept => kept || (transform.parent is not null && transform.parent.gameObject.Kept);

        internal override bool Destroyed => destroyed;

        /// <summary>
        /// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// An undefined tag simply gives false in this stub; Unity throws for a tag not in its tag
        /// list.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Send("Awake");
            }
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(g => g.activeInHierarchy && g.CompareTag(tag)).ToArray();

        /// <summary>
        /// Copies the object with its components' field values and its children, outside any parent.
        /// </summary>
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.parent = parent;
            copy.transform.local = transform.local;
            foreach (Component component in components.Skip(1))
            {
                // MemberwiseClone copies references as they are, so a field pointing at a
                // component of the original still points there; Unity remaps such references to
                // the matching parts of the clone.
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        internal void Awaken()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Send("Awake");
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Awaken();
            }
        }

        /// <summary>
        /// No OnDestroy message is sent in this stub, unlike Unity.
        /// </summary>
        internal void Kill()
        {
            destroyed = true;
            Host.objects.Remove(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool Destroyed => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        internal Component Copy() => (Component)MemberwiseClone();
    }

    /// <summary>
    /// Position only, no rotation or scale; a child keeps its offset from the parent.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 local;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get => parentTransform is null ? local : parentTransform.position + local;
            set => local = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Resume();
            Host.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines() => Host.coroutines.Where(c => c.owner == this).ToList().ForEach(StopCoroutine);

        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// Calls a message such as Update, private or public, as Unity does; an exception is logged
        /// and the game goes on.
        /// </summary>
        internal void Send(string message, object argument = null)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(GetType(), message)] = method;
            }
            Host.Guard(() => method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null));
        }
    }

    /// <summary>
    /// Runs to its first yield when started, then resumes after Update once its wait is over; it
    /// stops with its object.
    /// </summary>
    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int frame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Resume()
        {
            frame = Host.frame;
            done = true;
            Host.Guard(() => done = !routine.MoveNext());
            if (routine.Current is WaitForSeconds wait)
            {
                until = Host.time + wait.seconds;
            }
        }

        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
            }
            if (done || frame == Host.frame)
            {
                return;
            }
            bool ready = routine.Current switch
            {
                WaitForSeconds _ => Host.time >= until,
                WaitUntil wait => wait.predicate(),
                _ => true,
            };
            if (ready)
            {
                Resume();
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
