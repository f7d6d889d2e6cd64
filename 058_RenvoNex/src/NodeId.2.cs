/*
 * Packs or unpacks a 32-bit node identifier in which bits 16 to 31 hold the type, bits 5 to 15
 * hold the index, and bits 0 to 4 are kept only in Value. Equality and hashing use Value alone.
 */
using System;

internal class NodeId : IEquatable<NodeId>
{
    private readonly ushort index;
    private readonly ushort type;
    private readonly uint value;

    internal NodeId(uint value)
    {
        // For example, 0x00210044 gives an index of (0x0044 & 0xFFE0) >> 5 = 2 and a type of 0x21,
        // while the low bits 0x04 survive only in value.
        this.index = (ushort)((value & 0x0000FFE0) >> 5);
        this.type = (ushort)(value >> 16);
        this.value = value;
    }

    internal NodeId(ushort index, ushort type)
    {
        this.index = index;
        this.type = type;
        // The index must fit in 11 bits, at most 0x7FF, for Index to come back out of Value; a
        // larger index shifts into bit 16 and above and mixes with the type.
        this.value = (((uint)type) << 16) | ((uint)(index << 5));
    }

    internal ushort Type
    {
        get
        {
            return this.type;
        }
    }

    internal ushort Index
    {
        get
        {
            return this.index;
        }
    }

    internal uint Value
    {
        get
        {
            return this.value;
        }
    }

    public bool Equals(NodeId other)
    {
        return !ReferenceEquals(other, null) && this.Value == other.Value;
    }

    public override bool Equals(object obj)
    {
        return this.Equals(obj as NodeId);
    }

    public override int GetHashCode()
    {
        return (int)this.Value;
    }

    public override string ToString()
    {
        // The X2 format pads to at least two hex digits, so 5 prints "0x05" and 0x00210044 prints
        // "0x210044".
        return "0x" + this.value.ToString("X2");
    }
}
