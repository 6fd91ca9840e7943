// Replacement for Netcode for GameObjects' NetworkBehaviour: network state of a script, read from its NetworkObject and the
// NetworkManager, its network variables, and the RPC decision that the weaver puts at the top of each RPC method.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Unity.Netcode
{
    public abstract class NetworkBehaviour : MonoBehaviour
    {
        // The nearest NetworkObject at or above this script.
        public NetworkObject NetworkObject => GetComponentInParent<NetworkObject>(true);
        public NetworkManager NetworkManager => NetworkManager.Singleton;

        // As in Netcode, the role flags hold only once the object is spawned.
        public bool IsSpawned
        {
            get
            {
                NetworkObject networkObject = NetworkObject;
                return networkObject != null && networkObject.IsSpawned;
            }
        }
        public bool IsServer => IsSpawned && NetworkManager != null && NetworkManager.IsServer;
        public bool IsClient => IsSpawned && NetworkManager != null && NetworkManager.IsClient;
        public bool IsHost => IsSpawned && NetworkManager != null && NetworkManager.IsHost;
        public bool IsOwner => IsSpawned && NetworkObject.IsOwner;
        public ulong OwnerClientId => NetworkObject != null ? NetworkObject.OwnerClientId : 0;

        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
        public virtual void OnDestroy() { }

        [ThreadStatic] private static bool s_Received;

        // Called first by each [ServerRpc]/[ClientRpc] method (the weaver puts it there): true when the call is sent instead of run here.
        // Without a session, or on an object not spawned, it runs in place. A ServerRpc runs on the server: a client sends it
        // (only the owner, unless RequireOwnership = false). A ClientRpc that the server calls runs on every client, not on the server.
        public static bool __Rpc(NetworkBehaviour behaviour, RuntimeMethodHandle handle, object[] args)
        {
            if (s_Received)
            {
                s_Received = false;
                return false;
            }
            NetworkManager manager = NetworkManager.Singleton;
            if (manager == null || !manager.IsListening || !behaviour.IsSpawned) return false;
            MethodBase method = MethodBase.GetMethodFromHandle(handle);
            ServerRpcAttribute serverRpc = method.GetCustomAttribute<ServerRpcAttribute>();
            if (serverRpc != null ? manager.IsServer : !manager.IsServer) return false;
            if (serverRpc != null && serverRpc.RequireOwnership && !behaviour.IsOwner)
            {
                Debug.LogError($"Only the owner can invoke a ServerRpc that requires ownership! ({method.Name})");
                return true;
            }
            manager.SendRpc(behaviour, method, args);
            return true;
        }

        // A received RPC: its method runs here, past the check above.
        internal void InvokeRpc(MethodBase method, object[] args)
        {
            s_Received = true;
            try { method.Invoke(this, args); }
            catch (TargetInvocationException exception) { Debug.LogException(exception.InnerException); }
            finally { s_Received = false; }
        }

        private static readonly Dictionary<Type, List<FieldInfo>> s_VariableFields = new Dictionary<Type, List<FieldInfo>>();

        // The network variables of this script, base class first, in declaration order.
        internal List<NetworkVariableBase> NetworkVariables()
        {
            if (!s_VariableFields.TryGetValue(GetType(), out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type type = GetType(); type != typeof(NetworkBehaviour); type = type.BaseType)
                {
                    fields.InsertRange(0, Array.FindAll(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        f => typeof(NetworkVariableBase).IsAssignableFrom(f.FieldType)));
                }
                s_VariableFields[GetType()] = fields;
            }
            return fields.ConvertAll(f => (NetworkVariableBase)f.GetValue(this));
        }
    }
}
