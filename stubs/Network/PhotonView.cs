// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): views, RPCs run in this process, the callback base classes.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>Who an RPC is for.</summary>
    public enum RpcTarget
    {
        All,
        MasterClient
    }

    /// <summary>Marks a method that RPC may call.</summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class PunRPC : System.Attribute
    {
    }

    /// <summary>
    /// A networked object's identity. Scene views (ViewID set by the scene, 1, 2, 3 …) have owner
    /// 0 and belong to the master client; views made by PhotonNetwork.Instantiate belong to the
    /// actor that made them.
    /// </summary>
    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        internal int ownerActorNr;

        public int OwnerActorNr
        {
            get { return ownerActorNr; }
        }

        /// <summary>Own objects; scene views when the local player is the master client.</summary>
        public bool IsMine
        {
            get
            {
                if (ownerActorNr == 0)
                {
                    return PhotonNetwork.IsMasterClient;
                }
                return PhotonNetwork.InRoom && ownerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;
            }
        }

        /// <summary>The owning player in the current room (the master client for scene views), or null.</summary>
        public Player Owner
        {
            get
            {
                foreach (Player p in PhotonNetwork.PlayerList)
                {
                    if (ownerActorNr == 0 ? p.IsMasterClient : p.ActorNumber == ownerActorNr)
                    {
                        return p;
                    }
                }
                return null;
            }
        }

        /// <summary>The view with that id on a scene object (active or not), or null.</summary>
        public static PhotonView Find(int viewID)
        {
            foreach (GameObject go in new List<GameObject>(Host.SceneObjects()))
            {
                if (go == null)
                {
                    continue;
                }
                foreach (PhotonView view in go.GetComponents<PhotonView>())
                {
                    if (view.ViewID == viewID)
                    {
                        return view;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// All runs the [PunRPC] method now, here. MasterClient runs it now when the local player
        /// is the master, else it goes to the master (another process): nothing runs here.
        /// </summary>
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

        /// <summary>
        /// Calls the [PunRPC] method of that name (any access) that takes the arguments, on every
        /// MonoBehaviour of this object. With convert, string arguments are parsed into the
        /// method's int, float or bool parameters. An exception in the method is logged.
        /// </summary>
        internal void Run(string methodName, object[] args, bool convert)
        {
            bool found = false;
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindRpc(behaviour.GetType(), methodName, args.Length);
                if (method == null)
                {
                    continue;
                }
                object[] callArgs = convert ? Convert(method, args) : args;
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
                Debug.LogError("RPC method '" + methodName + "' taking " + args.Length + " argument(s) not found on '"
                    + gameObject.name + "' (view " + ViewID + ")");
            }
        }

        /// <summary>Every view on the object and its children, active or not.</summary>
        internal static List<PhotonView> ViewsIn(GameObject root)
        {
            List<PhotonView> views = new List<PhotonView>(root.GetComponents<PhotonView>());
            Transform t = root.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                views.AddRange(ViewsIn(t.GetChild(i).gameObject));
            }
            return views;
        }

        private static MethodInfo FindRpc(System.Type type, string methodName, int argCount)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true)
                        && method.GetParameters().Length == argCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private static object[] Convert(MethodInfo method, object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                string text = args[i] as string;
                System.Type type = parameters[i].ParameterType;
                if (text == null || type == typeof(string) || type == typeof(object))
                {
                    result[i] = args[i];
                    continue;
                }
                bool ok;
                if (type == typeof(int))
                {
                    int value;
                    ok = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
                    result[i] = value;
                }
                else if (type == typeof(float))
                {
                    float value;
                    ok = float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                    result[i] = value;
                }
                else if (type == typeof(bool))
                {
                    bool value;
                    ok = bool.TryParse(text, out value);
                    result[i] = value;
                }
                else
                {
                    ok = false;
                }
                if (!ok)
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
        private PhotonView cachedView;

        public PhotonView photonView
        {
            get
            {
                if (cachedView == null || cachedView.gameObject != gameObject)
                {
                    cachedView = GetComponent<PhotonView>();
                }
                return cachedView;
            }
        }
    }

    /// <summary>Gets the network callbacks (all do nothing unless overridden).</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public static class PhotonViewExtensions
    {
        public static PhotonView GetPhotonView(this GameObject gameObject)
        {
            return gameObject.GetComponent<PhotonView>();
        }
    }
}
