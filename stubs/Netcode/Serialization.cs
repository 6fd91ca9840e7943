// Replacement for Netcode for GameObjects' serialization: INetworkSerializable, the BufferSerializer it writes to or reads from,
// and the wire form of the values that the game's network variables and RPC parameters carry.
using System;
using System.IO;
using Unity.Collections;
using UnityEngine;

namespace Unity.Netcode
{
    public interface INetworkSerializable
    {
        void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
    }

    // One direction of a serialization: a reader fills the values, a writer takes them.
    public interface IReaderWriter
    {
        /// <summary>
        /// Netcode's IReaderWriter also declares calls for arrays, Vector3, Quaternion, fixed
        /// strings, INetworkSerializable values and more; in this stub, NetworkSerialize code can
        /// pass only strings, enums and primitives through it.
        /// </summary>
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

    internal class WireWriter : IReaderWriter
    {
        private readonly BinaryWriter m_Writer;
        public WireWriter(BinaryWriter writer) { m_Writer = writer; }
        public bool IsReader => false;
        /// <summary>
        /// oneByteChars is ignored, and the string goes as a BinaryWriter length-prefixed UTF-8
        /// string; in Netcode, passing true writes each char as a single byte.
        /// </summary>
        public void SerializeValue(ref string s, bool oneByteChars = false) => Wire.Write(m_Writer, s, typeof(string));
        public void SerializeValue<T>(ref T value, FastBufferWriter.ForEnums unused = default) where T : unmanaged, Enum => Wire.Write(m_Writer, value, typeof(T));
        public void SerializeValue<T>(ref T value, FastBufferWriter.ForPrimitives unused = default)
            where T : unmanaged, IComparable, IConvertible, IComparable<T>, IEquatable<T> => Wire.Write(m_Writer, value, typeof(T));
    }

    internal class WireReader : IReaderWriter
    {
        private readonly BinaryReader m_Reader;
        public WireReader(BinaryReader reader) { m_Reader = reader; }
        public bool IsReader => true;
        public void SerializeValue(ref string s, bool oneByteChars = false) => s = m_Reader.ReadString();
        public void SerializeValue<T>(ref T value, FastBufferWriter.ForEnums unused = default) where T : unmanaged, Enum => value = (T)Wire.Read(m_Reader, typeof(T));
        public void SerializeValue<T>(ref T value, FastBufferWriter.ForPrimitives unused = default)
            where T : unmanaged, IComparable, IConvertible, IComparable<T>, IEquatable<T> => value = (T)Wire.Read(m_Reader, typeof(T));
    }

    // The types that cross: int, float, bool, enums, strings, FixedString128Bytes, Vector3, Quaternion, arrays and INetworkSerializable.
    internal static class Wire
    {
        internal static void Write(BinaryWriter w, object value, Type type)
        {
            switch (value)
            {
                // Every enum takes eight bytes here, whatever its underlying type, where Netcode
                // writes an enum at the size of its underlying type.
                case Enum e: w.Write(Convert.ToInt64(e)); break;
                case int i: w.Write(i); break;
                case float f: w.Write(f); break;
                case bool b: w.Write(b); break;
                case FixedString128Bytes s: w.Write(s.ToString()); break;
                case Vector3 v: w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
                case Quaternion q: w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
                case ClientRpcParams _: break;
                case ServerRpcParams _: break;
                default:
                    // Any type not matched above throws NotSupportedException here, although
                    // Netcode also sends types such as long, ulong, Vector2 and Color.
                    if (type == typeof(string)) w.Write((string)value ?? "");
                    else if (type.IsArray)
                    {
                        Array array = (Array)value;
                        w.Write(array?.Length ?? -1);
                        for (int i = 0; i < array?.Length; i++) Write(w, array.GetValue(i), type.GetElementType());
                    }
                    else if (typeof(INetworkSerializable).IsAssignableFrom(type))
                    {
                        w.Write(value != null);
                        ((INetworkSerializable)value)?.NetworkSerialize(new BufferSerializer<WireWriter>(new WireWriter(w)));
                    }
                    else throw new NotSupportedException("Netcode cannot send a " + type);
                    break;
            }
        }

        internal static object Read(BinaryReader r, Type type)
        {
            if (type.IsEnum) return Enum.ToObject(type, r.ReadInt64());
            if (type == typeof(int)) return r.ReadInt32();
            if (type == typeof(float)) return r.ReadSingle();
            if (type == typeof(bool)) return r.ReadBoolean();
            if (type == typeof(string)) return r.ReadString();
            if (type == typeof(FixedString128Bytes)) return new FixedString128Bytes(r.ReadString());
            if (type == typeof(Vector3)) return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (type == typeof(Quaternion)) return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (type == typeof(ClientRpcParams)) return default(ClientRpcParams);
            if (type.IsArray)
            {
                int length = r.ReadInt32();
                if (length < 0) return null;
                Array array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++) array.SetValue(Read(r, type.GetElementType()), i);
                return array;
            }
            if (!r.ReadBoolean()) return null;
            object value = Activator.CreateInstance(type);
            ((INetworkSerializable)value).NetworkSerialize(new BufferSerializer<WireReader>(new WireReader(r)));
            return value;
        }

        // The wire form of one value, to send or to compare with what was sent.
        internal static byte[] Bytes(object value, Type type)
        {
            MemoryStream stream = new MemoryStream();
            Write(new BinaryWriter(stream), value, type);
            return stream.ToArray();
        }
    }
}
