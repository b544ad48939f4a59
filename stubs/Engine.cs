// Stand-in for the Unity engine, not the engine itself: the objects, components and the frame
// that the game's scripts run in, written from the calls that they make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // As in the engine, a destroyed object compares equal to null.
        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal virtual void Kill() => destroyed = true;
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// The object counts as destroyed, and equal to null, at once. Unity delays destruction to
        /// the end of the frame, so there it still compares unequal to null until then.
        /// </summary>
        public static void Destroy(Object obj) => obj.Kill();
        /// <summary>
        /// Unity also accepts a component here and keeps its object; this cast throws for anything
        /// but a GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToArray();

        public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, default);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, null);
            copy.name += "(Clone)";
            // The clone is always active here, while Unity's clone of an inactive original stays
            // inactive.
            copy.activeSelf = true;
            copy.transform.position = position;
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // This is a shallow copy: fields keep pointing at the original's objects and share
                // its arrays. Unity instead remaps references inside the copied hierarchy to the
                // copies.
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(clone);
                Engine.components.Add(clone);
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Engine.Wake(this);
            }
        }

        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            return components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>(includeInactive)))
                .FirstOrDefault(c => c != null);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            // The serializer leaves no serialized array null.
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.FieldType.IsArray && field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), new int[field.FieldType.GetArrayRank()]));
                }
            }
            components.Add(component);
            Engine.components.Add(component);
            Engine.Wake(this);
            return component;
        }

        internal override void Kill()
        {
            base.Kill();
            components.ForEach(c => c.Kill());
            transform.children.ForEach(c => c.gameObject.Kill());
        }

        internal bool IsUnder(GameObject root)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t == root.transform)
                {
                    return true;
                }
            }
            return false;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && !o.destroyed && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Positions only: no rotation, and a parent's scale does not reach its children.
    public class Transform : Component, IEnumerable
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation => default;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Translate(Vector3 translation) => position += translation;

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Only a direct child's exact name matches, while Unity also accepts paths such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.pending.Add(new Engine.Pending { target = this, method = methodName, due = Engine.now + time });
        public void CancelInvoke(string methodName) => Engine.pending.RemoveAll(p => p.target == this && p.method == methodName);
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Pending { target = this, routine = routine });
    }

    // The player loop: the example registers a builder for each scene, loads one and runs frames.
    public static class Engine
    {
        public const float dt = 1f / 60, fixedStep = 0.02f;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Pending> pending = new List<Pending>();
        internal static string sceneToLoad;
        internal static double now;
        static double fixedTime;
        static bool building;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Pending
        {
            public MonoBehaviour target;
            public string method;
            public IEnumerator routine;
            public double due;
        }

        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null);

        public static void Reset()
        {
            objects.ForEach(o => o.Kill());
            Sweep();
            now = fixedTime = 0;
            Time.timeScale = 1;
            Input.mousePosition = default;
            Input.held = quit = false;
            sceneToLoad = null;
        }

        public static void Load(string scene)
        {
            Roots.Where(o => !o.kept).ToList().ForEach(o => o.Kill());
            Sweep();
            building = true;
            try
            {
                scenes[scene]();
            }
            finally
            {
                building = false;
            }
            Wake(null);
        }

        public static void Frame()
        {
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            foreach (var b in Behaviours())
            {
                if (!b.started && b.awoken && b.Live)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            for (fixedTime += Time.deltaTime; fixedTime >= fixedStep - 1e-9; fixedTime -= fixedStep)
            {
                FixedStep();
            }
            foreach (var b in Behaviours().Where(b => b.started && b.Live))
            {
                Send(b, "Update");
            }
            for (var p = Due(); p != null; p = Due())
            {
                pending.Remove(p);
                if (p.routine != null)
                {
                    Resume(p);
                }
                else
                {
                    Send(p.target, p.method);
                }
            }
            Sweep();
            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
            Input.up = false;
            Input.mouseScrollDelta = default;
            Input.keys.Clear();
        }

        static Pending Due() => pending.Where(p => p.due <= now && !p.target.destroyed).OrderBy(p => p.due).FirstOrDefault();

        static List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();

        static void FixedStep()
        {
            foreach (var b in Behaviours().Where(b => b.started && b.Live))
            {
                Send(b, "FixedUpdate");
            }
            foreach (var rb in components.OfType<Rigidbody2D>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy))
            {
                rb.velocity.y -= 9.81f * rb.gravityScale * fixedStep;
                rb.transform.position += (Vector3)(rb.velocity * fixedStep);
            }
            // A contact ends when either collider is disabled, deactivated or destroyed.
            touching.RemoveWhere(t => !t.Item1.Live || !t.Item2.Live);
            // Any two live overlapping circles get trigger messages, with no Rigidbody2D or
            // isTrigger needed. Unity requires a Rigidbody2D on one of the two.
            var colliders = components.OfType<CircleCollider2D>().Where(c => c.Live).ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (a.gameObject.IsUnder(b.gameObject) || b.gameObject.IsUnder(a.gameObject))
                    {
                        continue;
                    }
                    var gap = (Vector2)a.transform.position - (Vector2)b.transform.position;
                    if (gap.x * gap.x + gap.y * gap.y >= (a.radius + b.radius) * (a.radius + b.radius))
                    {
                        touching.Remove((a, b));
                        continue;
                    }
                    if (touching.Add((a, b)))
                    {
                        Trigger("OnTriggerEnter2D", a, b);
                    }
                    Trigger("OnTriggerStay2D", a, b);
                }
            }
        }

        static void Trigger(string message, Collider2D a, Collider2D b)
        {
            if (!a.Live || !b.Live)
            {
                return;
            }
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Send(behaviour, message, other);
                }
            }
        }

        internal static void Resume(Pending p)
        {
            if (p.routine.MoveNext())
            {
                // A yield of null waits a microsecond of scaled time, so while Time.timeScale is 0
                // the routine does not resume. Unity resumes it on the next frame.
                p.due = now + ((p.routine.Current as WaitForSeconds)?.seconds ?? 1e-6);
                pending.Add(p);
            }
        }

        // Awake, once, on each behaviour under root (all when null) whose object is active.
        internal static void Wake(GameObject root)
        {
            if (building)
            {
                return;
            }
            foreach (var b in Behaviours())
            {
                if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy && (root == null || b.gameObject.IsUnder(root)))
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
        }

        /// <summary>
        /// Only Awake, Start, Update, FixedUpdate, OnTriggerEnter2D, OnTriggerStay2D and invoked
        /// methods are ever sent. Unlike in Unity, OnEnable, OnDisable, OnDestroy and
        /// OnTriggerExit2D never are.
        /// </summary>
        static void Send(MonoBehaviour target, string message, params object[] args)
        {
            if (!methods.TryGetValue((target.GetType(), message), out var method))
            {
                method = methods[(target.GetType(), message)] = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static void Sweep()
        {
            foreach (var o in objects.Where(o => o.destroyed && o.transform.parent != null))
            {
                o.transform.parent.children.Remove(o.transform);
            }
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            pending.RemoveAll(p => p.target.destroyed);
        }
    }
}
