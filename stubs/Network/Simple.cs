// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): the simple tick engine's post-simulate callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun.Simple
{
    public static class TickEngineSettings
    {
        /// <summary>Fixed steps per net tick.</summary>
        public static int sendEveryXTick = 3;
    }

    public interface IOnPostSimulate
    {
        void OnPostSimulate(int frameId, int subFrameId, bool isNetTick);
    }

    /// <summary>
    /// After each fixed step the registered IOnPostSimulate objects that are still alive get
    /// OnPostSimulate: subFrameId is the step within the tick (0, 1, 2 …), isNetTick is true on
    /// the tick's last step, frameId counts the net ticks (from 0, since the first registration
    /// or the last reset).
    /// </summary>
    public static class NetMasterCallbacks
    {
        private static readonly List<IOnPostSimulate> postSimulate = new List<IOnPostSimulate>();
        private static readonly List<KeyValuePair<object, bool>> delayed = new List<KeyValuePair<object, bool>>();
        private static int frameId;
        private static int subFrameId;

        static NetMasterCallbacks()
        {
            Host.FixedStepped += FixedStep;
            Host.Resetting += Reset;
        }

        /// <summary>Registers or unregisters obj's callback interfaces; delayed changes apply before the next step.</summary>
        public static void RegisterCallbackInterfaces(object obj, bool register = true, bool delay = false)
        {
            if (delay)
            {
                delayed.Add(new KeyValuePair<object, bool>(obj, register));
            }
            else
            {
                Apply(obj, register);
            }
        }

        private static void Apply(object obj, bool register)
        {
            IOnPostSimulate target = obj as IOnPostSimulate;
            if (target == null)
            {
                return;
            }
            postSimulate.Remove(target);
            if (register)
            {
                postSimulate.Add(target);
            }
        }

        private static void FixedStep()
        {
            foreach (KeyValuePair<object, bool> change in delayed)
            {
                Apply(change.Key, change.Value);
            }
            delayed.Clear();
            int sub = subFrameId;
            int frame = frameId;
            bool isNetTick = sub >= TickEngineSettings.sendEveryXTick - 1;
            if (isNetTick)
            {
                frameId++;
                subFrameId = 0;
            }
            else
            {
                subFrameId++;
            }
            foreach (IOnPostSimulate target in postSimulate.ToArray())
            {
                UnityEngine.Object unityObject = target as UnityEngine.Object;
                if (unityObject is object && unityObject == null)
                {
                    postSimulate.Remove(target);
                    continue;
                }
                try
                {
                    target.OnPostSimulate(frame, sub, isNetTick);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void Reset()
        {
            postSimulate.Clear();
            delayed.Clear();
            frameId = 0;
            subFrameId = 0;
        }
    }
}
