// Stand-in for Unity's engine (not the real UnityEngine): UnityEvent, the audio mixer (keeps values, no sound) and SceneManagement (no scenes).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Instantiate copies an event with its listeners, rebinding each to map(its target).
    internal interface ICopiedWithObject
    {
        object CopyFor(Func<object, object> map);
    }

    // Listeners run in the order added; one added during Invoke runs from the next Invoke.
    public abstract class UnityEventBase<TAction> : ICopiedWithObject where TAction : Delegate
    {
        private readonly List<TAction> listeners = new();

        public void AddListener(TAction call) => listeners.Add(call);
        private protected void Fire(Action<TAction> call) => Array.ForEach(listeners.ToArray(), call);

        object ICopiedWithObject.CopyFor(Func<object, object> map)
        {
            UnityEventBase<TAction> copy = (UnityEventBase<TAction>)Activator.CreateInstance(GetType());
            foreach (TAction call in listeners)
            {
                object target = call.Target == null ? null : map(call.Target);
                copy.listeners.Add(target == call.Target ? call : (TAction)Delegate.CreateDelegate(typeof(TAction), target, call.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() => Fire(call => call());
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) => Fire(call => call(arg0));
    }
}

namespace UnityEngine.Audio
{
    // A mixer asset: exposed parameters are kept by name and can be read back.
    public class AudioMixer : ScriptableObject
    {
        private readonly Dictionary<string, float> parameters = new();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    // Named by the scripts; the host builds the one scene in code.
    public static class SceneManager
    {
    }
}
