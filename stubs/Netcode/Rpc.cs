// Replacement for Netcode for GameObjects' RPC attributes and parameters; NetworkBehaviour.__Rpc decides where an RPC runs.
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

    public struct ClientRpcParams
    {
    }
}
