// Stand-in for Unity.Collections' FixedString128Bytes: a string value of at most 125 UTF-8 bytes, longer text is cut.
using System;
using System.Text;

namespace Unity.Collections
{
    /// <summary>
    /// This holds a managed string, so unlike Unity's unmanaged struct it cannot satisfy a where T
    /// : unmanaged constraint.
    /// </summary>
    public struct FixedString128Bytes : IEquatable<FixedString128Bytes>
    {
        const int MaxBytes = 125;
        readonly string value;

        public FixedString128Bytes(string source)
        {
            int n = Math.Min(source.Length, MaxBytes);
            while (Encoding.UTF8.GetByteCount(source.AsSpan(0, n)) > MaxBytes) n--;
            if (n > 0 && n < source.Length && char.IsHighSurrogate(source[n - 1])) n--;
            value = source.Substring(0, n);
        }

        public static implicit operator FixedString128Bytes(string b) => new FixedString128Bytes(b);
        public override string ToString() => value ?? "";
        public bool Equals(FixedString128Bytes other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is FixedString128Bytes other && Equals(other);
        public override int GetHashCode() => ToString().GetHashCode();
    }
}
