// Stand-in for Unity's engine (not the real UnityEngine): GameObject and its components (Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // Part of a prefab or other template tree: out of the scene, never woken.
        internal bool IsTemplate;
        private bool active = true;
        private readonly Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public Transform transform => ownTransform;

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = ownTransform.parent;
                return active && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Activating wakes what is now active; deactivating stops the coroutines under it.</summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            if (value)
            {
                Wake();
            }
            else
            {
                Coroutine.StopInactive();
            }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour b && !IsTemplate && activeInHierarchy)
            {
                b.awoken = true;
                Host.Call(b, "Awake");
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        /// <summary>Depth first, this object first; only active objects unless includeInactive.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            Component found = GetComponent(type);
            for (int i = 0; found == null && i < ownTransform.children.Count; i++)
            {
                found = ownTransform.children[i].gameObject.GetComponentInChildren(type, includeInactive);
            }
            return found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(tree);
            List<T> list = new List<T>();
            foreach (GameObject g in tree)
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    list.AddRange(g.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        /// <summary>This object first, then up the parents.</summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parent)
            {
                Component found = t.gameObject.GetComponent(type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The first active scene object with that tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Array.FindAll(Resources.FindObjectsOfTypeAll<GameObject>(), g => !g.IsTemplate && g.tag == tag && g.activeInHierarchy);
        }

        /// <summary>Calls the method of that name (any access, 0 or 1 parameter) on every MonoBehaviour here, also disabled ones.</summary>
        internal void SendMessageToBehaviours(string method, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    Host.Call(b, method, arg);
                }
            }
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Host.objects.Add(c);
            if (c is MonoBehaviour b)
            {
                Host.behaviours.Add(b);
            }
        }

        internal void SetActiveQuietly(bool value) => active = value;

        internal void SetTemplate(bool value)
        {
            IsTemplate = value;
            foreach (Transform child in ownTransform.children)
            {
                child.gameObject.SetTemplate(value);
            }
        }

        // This object and all below it, parents first.
        internal void Collect(List<GameObject> tree)
        {
            tree.Add(this);
            foreach (Transform child in ownTransform.children)
            {
                child.gameObject.Collect(tree);
            }
        }

        /// <summary>Awake for every script not yet woken on the active part of this tree, when it is in the scene.</summary>
        internal void Wake()
        {
            if (IsTemplate || destroyed || !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && activeInHierarchy)
                {
                    b.awoken = true;
                    Host.Call(b, "Awake");
                }
            }
            foreach (Transform child in ownTransform.children.ToArray())
            {
                child.gameObject.Wake();
            }
        }
    }

    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public partial class Behaviour : Component
    {
        /// <summary>Only an enabled behaviour starts and updates.</summary>
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A script. Unity's messages (Awake, Start, Update, FixedUpdate, OnDestroy, …) are its
    /// methods of those names, private or public.
    /// </summary>
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs at once up to the first yield, then after the Updates of later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Begin(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Host.FindMessage(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutine.Begin(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        /// <summary>Stops the coroutines of this script that were started by that name.</summary>
        public void StopCoroutine(string methodName)
        {
            Coroutine.StopWhere(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.StopWhere(c => ReferenceEquals(c.owner, this) && ReferenceEquals(c.routine, routine));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutine.StopWhere(c => ReferenceEquals(c, routine));
        }

        /// <summary>Also stops the coroutine that calls it (it ends at its next yield).</summary>
        public void StopAllCoroutines()
        {
            Coroutine.StopWhere(c => ReferenceEquals(c.owner, this));
        }
    }
}
