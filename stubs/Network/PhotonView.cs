// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): views, RPCs run in this process, the callback base classes.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun;

public enum RpcTarget { All, MasterClient }

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

/// <summary>A networked object: scene views (ids set by the scene) have owner 0, Instantiate's views their maker.</summary>
public class PhotonView : MonoBehaviour
{
    public int ViewID;

    public int OwnerActorNr { get; internal set; }

    /// <summary>Own objects; scene views when the local player is the master client.</summary>
    public bool IsMine => OwnerActorNr == 0 ? PhotonNetwork.IsMasterClient : OwnerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;

    /// <summary>All runs the method here now; so does MasterClient on the master, else it goes to the master.</summary>
    public void RPC(string methodName, RpcTarget target, params object[] parameters)
    {
        if (target == RpcTarget.All || PhotonNetwork.IsMasterClient)
        {
            Run(methodName, parameters ?? new object[0], false);
        }
        else
        {
            Debug.Log("RPC " + methodName + " of view " + ViewID + " sent to the master client (another process)");
        }
    }

    /// <summary>Calls the [PunRPC] method (any access) on each MonoBehaviour here; convert parses string arguments.</summary>
    internal void Run(string methodName, object[] args, bool convert)
    {
        bool found = false;
        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
        {
            MethodInfo method = FindRpc(behaviour.GetType(), methodName, args.Length);
            object[] callArgs = method == null ? null : convert ? Convert(method, args) : args;
            if (callArgs == null)
            {
                continue;
            }
            found = true;
            try
            {
                method.Invoke(behaviour, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
        if (!found)
        {
            Debug.LogError("RPC method '" + methodName + "' taking " + args.Length + " argument(s) not found on '" + name + "' (view " + ViewID + ")");
        }
    }

    private static MethodInfo FindRpc(System.Type type, string methodName, int argCount)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo method = System.Array.Find(t.GetMethods(flags), m => m.Name == methodName
                && m.IsDefined(typeof(PunRPC), true) && m.GetParameters().Length == argCount);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    private static object[] Convert(MethodInfo method, object[] args)
    {
        ParameterInfo[] parameters = method.GetParameters();
        object[] result = (object[])args.Clone();
        CultureInfo inv = CultureInfo.InvariantCulture;
        for (int i = 0; i < args.Length; i++)
        {
            System.Type type = parameters[i].ParameterType;
            if (!(args[i] is string text) || type == typeof(string) || type == typeof(object))
            {
                continue;
            }
            result[i] = type == typeof(int) && int.TryParse(text, NumberStyles.Integer, inv, out int n) ? n
                : type == typeof(float) && float.TryParse(text, NumberStyles.Float, inv, out float f) ? f
                : type == typeof(bool) && bool.TryParse(text, out bool b) ? (object)b : null;
            if (result[i] == null)
            {
                Debug.LogError("RPC " + method.Name + ": '" + text + "' is no " + type.Name);
                return null;
            }
        }
        return result;
    }
}

/// <summary>A MonoBehaviour that knows the PhotonView on its object.</summary>
public class MonoBehaviourPun : MonoBehaviour
{
    public PhotonView photonView => GetComponent<PhotonView>();
}

/// <summary>Gets the network callbacks (all do nothing unless overridden).</summary>
public class MonoBehaviourPunCallbacks : MonoBehaviourPun
{
    public virtual void OnConnectedToMaster() { }
    public virtual void OnDisconnected(DisconnectCause cause) { }
    public virtual void OnJoinedLobby() { }
    public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
    public virtual void OnCreatedRoom() { }
    public virtual void OnCreateRoomFailed(short returnCode, string message) { }
    public virtual void OnJoinedRoom() { }
    public virtual void OnLeftRoom() { }
    public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
    public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
}

public static class PhotonViewExtensions
{
    public static PhotonView GetPhotonView(this GameObject gameObject) => gameObject.GetComponent<PhotonView>();
}
