// Replacement for Netcode for GameObjects' RPC attributes and parameters; NetworkBehaviour.__Rpc decides where an RPC runs.
// ServerRpcParams: the server fills its Receive.SenderClientId with the peer that sent the ServerRpc; a call run in place keeps the default.
using System;

namespace Unity.Netcode
{
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class RpcAttribute : Attribute
    {
        public bool RequireOwnership;
    }

    public class ServerRpcAttribute : RpcAttribute
    {
        public new bool RequireOwnership = true;
    }

    public class ClientRpcAttribute : RpcAttribute
    {
    }

    /// <summary>
    /// Empty here; Netcode's has Send and Receive.
    /// </summary>
    public struct ClientRpcParams
    {
    }

    public struct ServerRpcParams
    {
        public ServerRpcReceiveParams Receive;
    }

    public struct ServerRpcReceiveParams
    {
        public ulong SenderClientId;
    }
}
