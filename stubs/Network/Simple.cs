// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): the simple tick engine's post-simulate callbacks.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun.Simple;

public static class TickEngineSettings
{
    public static int sendEveryXTick = 3; // fixed steps per net tick
}

public interface IOnPostSimulate
{
    void OnPostSimulate(int frameId, int subFrameId, bool isNetTick);
}

/// <summary>Each fixed step the live registered objects get OnPostSimulate(net ticks so far, step in the tick, last step?).</summary>
public static class NetMasterCallbacks
{
    private static readonly List<IOnPostSimulate> targets = new List<IOnPostSimulate>();
    private static readonly List<(object obj, bool register)> delayed = new List<(object, bool)>();
    private static int frameId, subFrameId;

    static NetMasterCallbacks()
    {
        Host.FixedStepped += FixedStep;
        Host.Resetting += () =>
        {
            targets.Clear();
            delayed.Clear();
            frameId = subFrameId = 0;
        };
    }

    /// <summary>A delayed change applies before the next step.</summary>
    public static void RegisterCallbackInterfaces(object obj, bool register = true, bool delay = false)
    {
        if (delay)
        {
            delayed.Add((obj, register));
        }
        else if (obj is IOnPostSimulate target)
        {
            targets.Remove(target);
            if (register)
            {
                targets.Add(target);
            }
        }
    }

    private static void FixedStep()
    {
        foreach ((object obj, bool register) in delayed)
        {
            RegisterCallbackInterfaces(obj, register);
        }
        delayed.Clear();
        int frame = frameId, sub = subFrameId;
        bool isNetTick = sub >= TickEngineSettings.sendEveryXTick - 1;
        frameId += isNetTick ? 1 : 0;
        subFrameId = isNetTick ? 0 : sub + 1;
        foreach (IOnPostSimulate target in targets.ToArray())
        {
            if (target is Object o && o == null)
            {
                targets.Remove(target);
            }
            else
            {
                PhotonNetwork.Try(() => target.OnPostSimulate(frame, sub, isNetTick));
            }
        }
    }
}
