// Replacement for Netcode for GameObjects' RPC attributes and parameters; for now an RPC runs where it is called.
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
