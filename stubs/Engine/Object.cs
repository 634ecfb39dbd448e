// Stand-in for Unity's engine (not the real UnityEngine): Object (null when destroyed, Instantiate, Destroy, Find), ScriptableObject and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public partial class Object
{
    private string objectName = "";
    internal bool destroyed;

    // Core classes: cloned by hand, not field by field.
    private static readonly Type[] coreTypes =
    {
        typeof(Object), typeof(GameObject), typeof(Component), typeof(Transform), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
    };

    public Object()
    {
        // A component is live once it sits on an object, not when made with new.
        if (!(this is Component))
        {
            Host.objects.Add(this);
        }
    }

    // A component's name is its object's name.
    public string name
    {
        get => (this as Component)?.gameObject?.objectName ?? objectName;
        set => ((this as Component)?.gameObject ?? this).objectName = value ?? "";
    }

    // The object itself, or the one a component sits on.
    internal GameObject Owner => this as GameObject ?? (this as Component)?.gameObject;
    internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !IsNull(o);
    /// <summary>
    /// Equals is plain reference identity here, so a destroyed object's Equals(null) is false,
    /// unlike Unity, where Equals follows the same null rules as ==.
    /// </summary>
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (!IsNull(obj) && !Host.pendingDestroy.Contains(obj))
        {
            Host.pendingDestroy.Add(obj);
        }
    }

    public static void DestroyImmediate(Object obj)
    {
        if (IsNull(obj))
        {
            return;
        }
        if (obj is GameObject root)
        {
            List<GameObject> tree = root.Tree();
            foreach (MonoBehaviour b in tree.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.awoken && !b.destroyed))
            {
                // No OnDisable is sent first here, unlike Unity, which disables each enabled
                // script on an active object before its OnDestroy.
                Host.Call(b, "OnDestroy");
            }
            root.transform.SetParentRaw(null, false);
            foreach (GameObject g in tree)
            {
                g.components.ForEach(Kill);
                Kill(g);
            }
        }
        else if (obj is Transform t)
        {
            Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
        }
        else
        {
            if (obj is MonoBehaviour b && b.awoken)
            {
                Host.Call(b, "OnDestroy");
            }
            (obj as Component)?.gameObject?.components.Remove((Component)obj);
            Kill(obj);
        }
    }

    // The first component or object of T on an active scene object.
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Resources.FindObjectsOfTypeAll<T>().Where(o => o.Owner != null && !o.Owner.IsTemplate && o.Owner.activeInHierarchy).ToArray();

    private static void Kill(Object o)
    {
        o.destroyed = true;
        Host.objects.Remove(o);
        Coroutine.StopWhere(c => ReferenceEquals(c.owner, o));
    }

    // For a component, its whole object is cloned and the component's copy returned.
    private static Object Clone(Object original, Transform parent, Vector3? position = null, Quaternion rotation = default)
    {
        if (IsNull(original))
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        Dictionary<Object, Object> map = new();
        GameObject source = original.Owner;
        if (source == null)
        {
            Object copy = map[original] = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }
        GameObject clone = CloneTree(source, map);
        clone.name = source.name + "(Clone)";
        foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
        {
            CopyFields(pair.Key, pair.Value, map);
        }
        Transform t = clone.transform;
        if (parent != null)
        {
            t.SetParentRaw(parent, false);
        }
        else if (source.transform.parent != null)
        {
            t.position = source.transform.position;
            t.rotation = source.transform.rotation;
        }
        if (position.HasValue)
        {
            t.position = position.Value;
            t.rotation = rotation;
        }
        clone.Wake();
        return map[original];
    }

    private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
    {
        GameObject g = new(source.name) { tag = source.tag, layer = source.layer, active = source.activeSelf };
        map[source] = g;
        map[source.transform] = g.transform;
        g.transform.localPosition = source.transform.localPosition;
        g.transform.localRotation = source.transform.localRotation;
        g.transform.localScale = source.transform.localScale;
        foreach (Component c in source.components.Where(c => !(c is Transform)))
        {
            Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
            g.Attach(copy);
            map[c] = copy;
        }
        foreach (Transform child in source.transform.children)
        {
            CloneTree(child.gameObject, map).transform.SetParentRaw(g.transform, false);
        }
        return g;
    }

    // Copies the fields of the scripts' (and other stand-ins') classes, remapping references into the clone.
    private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
    {
        for (Type t = from.GetType(); !coreTypes.Contains(t); t = t.BaseType)
        {
            // A dictionary is never serialized: the clone keeps the new one its initializer made.
            foreach (FieldInfo f in t.GetFields(Host.Members).Where(f => !typeof(IDictionary).IsAssignableFrom(f.FieldType)))
            {
                // Every instance field of any access is copied here, unlike Unity, which copies
                // only serialized fields (public or [SerializeField]) and leaves the others at
                // their initial values.
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }
        if (from is Behaviour b)
        {
            ((Behaviour)to).enabled = b.enabled;
        }
    }

    private static object CopyValue(object value, Dictionary<Object, Object> map)
    {
        object Remap(object x) => x is Object o && map.TryGetValue(o, out Object mapped) ? mapped : x;
        switch (value)
        {
            case Events.ICopiedWithObject e:
                return e.CopyFor(Remap);
            case Array array when array.Rank == 1:
                Array newArray = (Array)array.Clone();
                for (int i = 0; i < newArray.Length; i++)
                {
                    newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return newArray;
            case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                IList newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    newList.Add(CopyValue(item, map));
                }
                return newList;
        }
        // Any other reference, such as an instance of a plain [Serializable] class, is shared by
        // the original and the clone here, where Unity gives the clone its own copy.
        return Remap(value);
    }
}

// An asset made in code: not in the scene, found by Resources.
public class ScriptableObject : Object
{
    /// <summary>
    /// No Awake or OnEnable is sent here, unlike Unity, which calls both on a newly created
    /// ScriptableObject.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}

public static class Resources
{
    // A prefab (or a component on it) or an asset, by name.
    public static T Load<T>(string path) where T : Object
    {
        // Only the text after the last slash is matched, so folders in the path are ignored,
        // unlike Unity, where the path is relative to a Resources folder.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (Host.prefabs.TryGetValue(name, out GameObject prefab) && prefab != null)
        {
            if (prefab is T found)
            {
                return found;
            }
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return prefab.GetComponent<T>();
            }
        }
        return Host.objects.OfType<T>().FirstOrDefault(o => !(o is GameObject) && !(o is Component) && o.name == name);
    }

    // Every live object of T: scene objects, templates and assets.
    public static T[] FindObjectsOfTypeAll<T>() where T : Object => Host.objects.OfType<T>().ToArray();
}
