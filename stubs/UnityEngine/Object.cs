// Stand-in for the Unity engine, written from what the game's scripts call: objects, components,
// their lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and the transform tree. No
// rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// A GameObject here runs OnDisable and OnDestroy and is removed at once, while Unity
        /// delays destruction until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
                GameObject.DestroyAll(new[] { gameObject });
            else if ((object)obj != null)
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type, bool includeInactive = false)
        {
            return FindObjectsOfType<Component>(includeInactive).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return GameObject.live.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object obj) { return obj != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            live.Add(this);
            // Every object here gets a RectTransform, while Unity gives a new GameObject a plain
            // Transform.
            transform = (Transform)AddComponent(typeof(RectTransform));
        }

        public Transform transform { get; private set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // What goes inactive with this object, read before the change.
            List<GameObject> disabled = was && !value ? Subtree().Where(g => g.activeInHierarchy).ToList() : null;
            active = value;
            if (disabled != null)
            {
                CallAwoken(disabled, "OnDisable");
                Engine.StopInactiveCoroutines();
            }
            else if (!was && activeInHierarchy && !Engine.loading)
                Wake();
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !Engine.loading && activeInHierarchy)
                behaviour.Awaken();
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This stub searches inactive children too, while Unity's GetComponentInChildren skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        internal IEnumerable<GameObject> Subtree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Subtree()));
        }

        // Awake and OnEnable for this object and its children that are now active, as Unity does
        // on activation and after a scene is loaded.
        internal void Wake()
        {
            foreach (GameObject g in Subtree().Where(g => g.activeInHierarchy).ToList())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy)
                        b.Awaken();
        }

        // Calls a lifecycle method of the awakened components of the objects.
        static void CallAwoken(IEnumerable<GameObject> objects, string method)
        {
            foreach (MonoBehaviour b in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                b.Call(method);
        }

        // OnDisable for the active ones and OnDestroy for every awakened component first, as Unity
        // does, then the objects are gone.
        internal static void DestroyAll(IEnumerable<GameObject> roots)
        {
            List<GameObject> dying = roots.SelectMany(g => g.Subtree()).Where(g => !g.destroyed).ToList();
            CallAwoken(dying.Where(g => g.activeInHierarchy), "OnDisable");
            CallAwoken(dying, "OnDestroy");
            foreach (GameObject g in dying)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                live.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
            }
            Engine.StopInactiveCoroutines();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls neither OnEnable nor OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal object Call(string method, params object[] args)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return info?.Invoke(this, info.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal void Awaken()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        /// <summary>
        /// On an inactive object this stub returns null silently, where Unity also logs an error.
        /// </summary>
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Engine.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return Engine.Start(this, (System.Collections.IEnumerator)Call(methodName, value), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.Stop(r => r.owner == this && r.method == methodName);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 position
        {
            // The world position here is only the sum of local positions up the tree, ignoring
            // rotation and scale, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect here is always centred on the pivot, as with Unity's default pivot of 0.5;
        /// Unity offsets it by whatever pivot is set.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
