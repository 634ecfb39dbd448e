// Stand-in for Unity's engine (not the real UnityEngine): Object (null when destroyed, Instantiate, Destroy, Find), ScriptableObject and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private string objectName = "";
        internal bool destroyed;

        // The core's own classes; their state is copied by hand when cloning, not field by field.
        private static readonly HashSet<Type> coreTypes = new HashSet<Type>
        {
            typeof(Object), typeof(GameObject), typeof(Component), typeof(Transform),
            typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
        };

        public Object()
        {
            // Components count as live once they sit on an object (AddComponent); one made with new does not.
            if (!(this is Component))
            {
                Host.objects.Add(this);
            }
        }

        /// <summary>A component's name is its object's name.</summary>
        public string name
        {
            get { return (this as Component)?.gameObject?.objectName ?? objectName; }
            set { ((this as Component)?.gameObject ?? this).objectName = value ?? ""; }
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !Host.pendingDestroy.Contains(obj))
            {
                Host.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        /// <summary>The first component or object of T on an active scene object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.FindAll(Resources.FindObjectsOfTypeAll<T>(), o =>
            {
                GameObject g = o as GameObject ?? (o as Component)?.gameObject;
                return g != null && !g.IsTemplate && g.activeInHierarchy;
            });
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject root)
            {
                List<GameObject> tree = new List<GameObject>();
                root.Collect(tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                        {
                            Host.Call(b, "OnDestroy");
                        }
                    }
                }
                root.transform.SetParentRaw(null, false);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components)
                    {
                        Kill(c);
                    }
                    Kill(g);
                    if (g.IsTemplate && Host.prefabs.TryGetValue(g.name, out GameObject p) && ReferenceEquals(p, g))
                    {
                        Host.prefabs.Remove(g.name);
                    }
                }
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else
            {
                Component c = obj as Component;
                if (c is MonoBehaviour b && b.awoken)
                {
                    Host.Call(b, "OnDestroy");
                }
                c?.gameObject?.components.Remove(c);
                Kill(obj);
            }
        }

        private static void Kill(Object o)
        {
            o.destroyed = true;
            Host.objects.Remove(o);
            if (o is MonoBehaviour b)
            {
                Host.behaviours.Remove(b);
                Coroutine.StopWhere(c => ReferenceEquals(c.owner, b));
            }
        }

        // Clones the object; a component's whole object is cloned and its copy of the component returned.
        private static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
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
            GameObject g = new GameObject(source.name);
            g.tag = source.tag;
            g.layer = source.layer;
            g.SetActiveQuietly(source.activeSelf);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParentRaw(g.transform, false);
            }
            return g;
        }

        // Copies every field of the scripts' classes (and the other stand-ins'), remapping references.
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && !coreTypes.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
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
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.ICopiedWithObject e:
                    return e.CopyFor(x => x is Object xo && map.TryGetValue(xo, out Object xm) ? xm : x);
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
                default:
                    return value;
            }
        }
    }

    /// <summary>An asset made in code: not in the scene, found by Resources.</summary>
    public partial class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public static class Resources
    {
        /// <summary>A prefab made by Host.MakePrefab (or a component on it), or an asset, by name.</summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        private static Object Load(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (Host.prefabs.TryGetValue(name, out GameObject prefab) && prefab != null)
            {
                if (type.IsInstanceOfType(prefab))
                {
                    return prefab;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return prefab.GetComponent(type);
                }
            }
            foreach (Object o in Host.objects)
            {
                if (!(o is GameObject) && !(o is Component) && type.IsInstanceOfType(o) && o.name == name)
                {
                    return o;
                }
            }
            return null;
        }

        /// <summary>Every live object of T: scene objects, templates and assets.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Host.objects)
            {
                if (o is T found)
                {
                    list.Add(found);
                }
            }
            return list.ToArray();
        }
    }
}
