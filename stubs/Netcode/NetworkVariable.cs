// Replacement for Netcode for GameObjects' NetworkVariable<T>: a value the server writes and every peer reads.
using System;
using UnityEngine;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission { Everyone }

    public enum NetworkVariableWritePermission { Server }

    // Serialized like Unity's, so Instantiate copies a prefab's value.
    [Serializable]
    public class NetworkVariable<T>
    {
        [SerializeField] private T m_InternalValue;

        public NetworkVariable(T value = default, NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
            NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
        {
            m_InternalValue = value;
        }

        public T Value
        {
            get => m_InternalValue;
            set => m_InternalValue = value;
        }
    }
}
