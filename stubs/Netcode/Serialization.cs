// Replacement for Netcode for GameObjects' custom serialization: INetworkSerializable and the BufferSerializer it writes to or reads from.
using System;

namespace Unity.Netcode
{
    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    // One direction of a serialization: a reader fills the values, a writer takes them.
    public interface IReaderWriter
    {
        bool IsReader { get; }
        void SerializeValue(ref string s, bool oneByteChars = false);
        void SerializeValue<T>(ref T value, FastBufferWriter.ForEnums unused = default) where T : unmanaged, Enum;
        void SerializeValue<T>(ref T value, FastBufferWriter.ForPrimitives unused = default) where T : unmanaged, IComparable, IConvertible, IComparable<T>, IEquatable<T>;
    }

    // Only its marker types, which tell the SerializeValue overloads apart.
    public struct FastBufferWriter
    {
        public struct ForPrimitives { }
        public struct ForEnums { }
    }

    public ref struct BufferSerializer<TReaderWriter> where TReaderWriter : IReaderWriter
    {
        private TReaderWriter m_Implementation;

        internal BufferSerializer(TReaderWriter implementation)
        {
            m_Implementation = implementation;
        }

        public bool IsReader => m_Implementation.IsReader;

        public void SerializeValue(ref string s, bool oneByteChars = false) => m_Implementation.SerializeValue(ref s, oneByteChars);

        public void SerializeValue<T>(ref T value, FastBufferWriter.ForEnums unused = default) where T : unmanaged, Enum =>
            m_Implementation.SerializeValue(ref value);

        public void SerializeValue<T>(ref T value, FastBufferWriter.ForPrimitives unused = default)
            where T : unmanaged, IComparable, IConvertible, IComparable<T>, IEquatable<T> => m_Implementation.SerializeValue(ref value);
    }
}
