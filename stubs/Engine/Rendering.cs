// Stand-in for Unity's engine (not the real UnityEngine): cameras, sprites, text meshes, textures and UI events; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A camera only keeps its state: whether it is on, and its field of view.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    /// <summary>
    /// A placeholder picture: only its name tells sprites apart.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// For Instantiate: an event in a copied field gets its own listener list, and a listener whose
    /// target is an object of the copied tree is bound to that object's copy (map gives the copy,
    /// or the object itself when it is outside the tree).
    /// </summary>
    internal interface ICopiedWithObject
    {
        object CopyFor(System.Func<object, object> map);
    }

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners are called in the order they were added; a listener added or removed
    /// during Invoke takes effect from the next Invoke.
    /// </summary>
    public class UnityEvent : ICopiedWithObject
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        object ICopiedWithObject.CopyFor(System.Func<object, object> map)
        {
            UnityEvent copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            foreach (UnityAction call in listeners)
            {
                object target = call.Target == null ? null : map(call.Target);
                if (target == call.Target)
                {
                    copy.listeners.Add(call);
                }
                else
                {
                    copy.listeners.Add((UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
                }
            }
            return copy;
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : ICopiedWithObject
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        object ICopiedWithObject.CopyFor(System.Func<object, object> map)
        {
            UnityEvent<T0> copy = (UnityEvent<T0>)System.Activator.CreateInstance(GetType());
            foreach (UnityAction<T0> call in listeners)
            {
                object target = call.Target == null ? null : map(call.Target);
                if (target == call.Target)
                {
                    copy.listeners.Add(call);
                }
                else
                {
                    copy.listeners.Add((UnityAction<T0>)System.Delegate.CreateDelegate(typeof(UnityAction<T0>), target, call.Method));
                }
            }
            return copy;
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
