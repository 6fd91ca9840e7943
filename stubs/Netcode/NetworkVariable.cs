// Replacement for Netcode for GameObjects' NetworkVariable<T>: a value the server writes and every client receives.
using System;
using System.IO;
using UnityEngine;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission { Everyone }

    public enum NetworkVariableWritePermission { Server }

    [Serializable]
    public abstract class NetworkVariableBase
    {
        // The wire form last sent to the clients; the server sends the value again when its wire form differs.
        internal byte[] m_Sent;

        internal abstract byte[] Bytes();
        internal abstract void Read(BinaryReader reader);
    }

    // Serialized like Unity's, so Instantiate copies a prefab's value.
    [Serializable]
    public class NetworkVariable<T> : NetworkVariableBase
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

        internal override byte[] Bytes() => Wire.Bytes(m_InternalValue, typeof(T));
        internal override void Read(BinaryReader reader) => m_InternalValue = (T)Wire.Read(reader, typeof(T));
    }
}
