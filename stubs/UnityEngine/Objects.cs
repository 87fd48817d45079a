// Stand-in for Unity's object model (UnityEngine): objects, components, transforms and behaviours, written
// from what the game's scripts call. No rendering, physics or layout; the host drives it through Engine.
using System.Collections;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Only a whole GameObject can be destroyed here, while Unity's Destroy also takes a
        /// component or an asset and an optional delay.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static void DestroyImmediate(GameObject obj) => obj.Kill();

        public static void DontDestroyOnLoad(GameObject target) => target.transform.root.gameObject.kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();

        // Copies the whole hierarchy; fields that point into it point at the copies, and events start empty.
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            copy.name = original.name + "(Clone)";
            foreach (Component c in copies.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        // Every listener is dropped, while Unity's copy keeps the persistent
                        // listeners set in the inspector.
                        if (value is UnityEventBase)
                            f.SetValue(c, Activator.CreateInstance(f.FieldType));
                        else if (value is Object o && copies.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            Engine.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var go = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = go;
            go.components.Clear();
            foreach (Component c in original.components)
            {
                // MemberwiseClone copies every field, including private and unserialized ones,
                // while Unity's Instantiate copies only serialized fields.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = go;
                clone.Fresh();
                go.components.Add(clone);
                copies[c] = clone;
            }
            foreach (Transform child in original.transform)
                Copy(child.gameObject, copies).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (value) Engine.Wake(this);
            else if (was) Engine.Sleep(this);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        /// <summary>
        /// Inactive children are searched too, while Unity's GetComponentInChildren skips inactive
        /// objects unless it is told to include them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        // Honours [RequireComponent]; Awake and OnEnable run at once on an active object.
        public T AddComponent<T>() where T : Component, new()
        {
            foreach (RequireComponent need in typeof(T).GetCustomAttributes<RequireComponent>(true))
                if (!components.Any(need.type.IsInstanceOfType)) Add((Component)Activator.CreateInstance(need.type));
            return (T)Add(new T());
        }

        Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        /// <summary>
        /// Only an exact name matches here, while Unity's Find also takes a path with '/'
        /// separators.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal void Kill()
        {
            if (destroyed) return;
            if (activeInHierarchy) Engine.Sleep(this);
            transform.parent?.children.Remove(transform);
            Mark(this);
        }

        static void Mark(GameObject go)
        {
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            Engine.objects.Remove(go);
            go.transform.children.ForEach(c => Mark(c.gameObject));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() where T : class => gameObject.GetComponents<T>();

        /// <summary>
        /// Inactive objects are searched too, while Unity's GetComponentInParent skips them by
        /// default.
        /// </summary>
        public T GetComponentInParent<T>() where T : class
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        // Clears what a copy must not share with its original.
        internal virtual void Fresh() { }
    }

    // Values are stored as set: no matrix maths, so world and local values do not follow each other.
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 position, localPosition, localScale = Vector3.one;
        public Quaternion rotation, localRotation;

        public Transform parent { get; private set; }
        public Transform root => parent == null ? this : parent.root;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>
        /// On a root object there is no parent list to reorder, while Unity reorders the scene's
        /// root objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal override void Fresh()
        {
            children = new List<Transform>();
            parent = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, anchoredPosition, sizeDelta;
    }

    public class Behaviour : Component
    {
        bool on = true;
        // awoken: Awake has run; live: OnEnable has run and OnDisable not since; started: Start has run.
        internal bool awoken, live, started;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && gameObject.activeInHierarchy) Engine.Wake(this);
                else if (!value && live) Engine.Disable(this);
            }
        }

        internal override void Fresh() => awoken = live = started = false;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even on an inactive object, while Unity refuses to start it
            // there and logs an error.
            var c = new Coroutine { owner = this, body = routine };
            c.Step();
            if (!c.done) Engine.routines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, Engine.frame));

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal float due;
        internal int frame;
        internal bool done;

        // Resumes at the first frame after the wait: WaitForSeconds, or null for the next frame.
        internal void Step()
        {
            if (!body.MoveNext())
            {
                done = true;
                return;
            }
            // Any other yielded value, such as a nested coroutine, waits only one frame here,
            // while Unity waits for it to finish.
            due = Time.time + (body.Current is WaitForSeconds wait ? wait.seconds : 0f);
            frame = Engine.frame;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Component
    {
        float level = 1f;

        public float volume { get => level; set => level = Mathf.Clamp(value, 0f, 1f); }
    }
}
