// Stand-in for Unity's engine (not the real UnityEngine): GameObject and its components (Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public partial class GameObject : Object
{
    internal readonly List<Component> components = new();
    // In a prefab or other template tree: out of the scene, never woken.
    internal bool IsTemplate;
    internal bool active = true;

    public GameObject(string name)
    {
        this.name = name;
        Attach(transform = new Transform());
    }

    public string tag { get; set; } = "Untagged";
    public int layer { get; set; }
    public Transform transform { get; }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && transform.parent?.gameObject.activeInHierarchy != false;

    // Activating wakes what is now active; deactivating stops coroutines.
    public void SetActive(bool value)
    {
        if (active != value)
        {
            active = value;
            Refresh();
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
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

    // Depth first, this object first; active objects only unless includeInactive.
    public Component GetComponentInChildren(Type type, bool includeInactive = false)
    {
        if (!includeInactive && !activeInHierarchy)
        {
            return null;
        }
        Component found = GetComponent(type);
        for (int i = 0; found == null && i < transform.children.Count; i++)
        {
            found = transform.children[i].gameObject.GetComponentInChildren(type, includeInactive);
        }
        return found;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

    // This object first, then up the parents.
    public T GetComponentInParent<T>()
    {
        Component found = null;
        for (Transform t = transform; found == null && !ReferenceEquals(t, null); t = t.parent)
        {
            found = t.gameObject.GetComponent(typeof(T));
        }
        return (T)(object)found;
    }

    // The first active scene object with that tag, or null.
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => FindObjectsOfType<GameObject>().Where(g => g.tag == tag).ToArray();

    // Calls method (any access, 0 or 1 parameter) on every MonoBehaviour here, disabled ones too.
    internal void SendMessageToBehaviours(string method, object arg)
    {
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray().Where(b => !b.destroyed))
        {
            Host.Call(b, method, arg);
        }
    }

    internal void Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        Host.objects.Add(c);
    }

    // This object and all below it, parents first.
    internal List<GameObject> Tree()
    {
        List<GameObject> tree = new() { this };
        foreach (Transform child in transform.children)
        {
            tree.AddRange(child.gameObject.Tree());
        }
        return tree;
    }

    // After a move or (de)activation: wakes what is active, or stops coroutines that no longer run.
    internal void Refresh()
    {
        if (activeInHierarchy)
        {
            Wake();
        }
        else
        {
            Coroutine.StopInactive();
        }
    }

    // Awakes every unwoken script on the active part of this tree, if it is in the scene.
    internal void Wake()
    {
        if (IsTemplate || destroyed || !activeInHierarchy)
        {
            return;
        }
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray().Where(b => !b.awoken && !b.destroyed && activeInHierarchy))
        {
            b.awoken = true;
            Host.Call(b, "Awake");
        }
        foreach (Transform child in transform.children.ToArray())
        {
            child.gameObject.Wake();
        }
    }
}

public partial class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
}

public partial class Behaviour : Component
{
    // Only an enabled behaviour starts and updates.
    public bool enabled { get; set; } = true;
}

// A script: Unity's messages (Awake, Start, Update, …) are its methods of those names, of any access.
public partial class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    // Runs at once to the first yield, later after the Updates.
    public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Begin(this, routine, null);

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

    // Stops the coroutines of this script that were started by that name.
    public void StopCoroutine(string methodName) => Coroutine.StopWhere(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);

    // Also stops the coroutine that calls it (it ends at its next yield).
    public void StopAllCoroutines() => Coroutine.StopWhere(c => ReferenceEquals(c.owner, this));
}
