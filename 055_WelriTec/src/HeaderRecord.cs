using System;
using System.Runtime.InteropServices;

#region Headers

/// <summary>
/// Fixed-size binary header record
/// </summary>
[CLSCompliant(false)]
[StructLayout(LayoutKind.Explicit)]
internal class HeaderRecord : RecordBase
{
    internal const int SIZE = 34; //Size of the structure

    [FieldOffset(0)]
    internal ushort Version;
    [FieldOffset(2)]
    internal ushort Flags;
    [FieldOffset(4)]
    internal ushort Count;
    [FieldOffset(6)]
    internal ushort Checksum;
    [FieldOffset(8)]
    internal short Offset;
    [FieldOffset(10)]
    internal ushort Weight;
    [FieldOffset(12)]
    internal ushort Height;
    [FieldOffset(14)]
    internal int Size;
    [FieldOffset(18)]
    internal byte Kind;
    [FieldOffset(19)]
    internal byte Mode;
    [FieldOffset(20)]
    internal ushort Left;
    [FieldOffset(22)]
    internal ushort Right;
    [FieldOffset(24)]
    internal uint Start;
    [FieldOffset(28)]
    internal uint End;
    [FieldOffset(32)]
    internal ushort Tail;


    /// <summary>
    /// Size of the structure in bytes
    /// </summary>
    internal override int GetByteLength()
    {
        return SIZE;
    }


    /// <summary>
    /// Structure initialization from the byte block
    /// </summary>
    /// <param name="bytes">Byte block</param>
    /// <param name="offset">Offset from the begining of the byte block where the structure is located</param>
    internal override void ReadFields(byte[] bytes, int offset)
    {
        this.Version = RecordBase.ᜁ(bytes, ref offset);
        this.Flags = RecordBase.ᜁ(bytes, ref offset);
        this.Count = RecordBase.ᜁ(bytes, ref offset);
        this.Checksum = RecordBase.ᜁ(bytes, ref offset);
        this.Offset = RecordBase.ᜄ(bytes, ref offset);
        this.Weight = RecordBase.ᜁ(bytes, ref offset);
        this.Height = RecordBase.ᜁ(bytes, ref offset);
        this.Size = RecordBase.ᜃ(bytes, ref offset);

        this.Kind = bytes[offset];
        offset++;
        this.Mode = bytes[offset];
        offset++;
        this.Left = RecordBase.ᜁ(bytes, ref offset);
        this.Right = RecordBase.ᜁ(bytes, ref offset);
        this.Start = RecordBase.ᜀ(bytes, ref offset);
        this.End = RecordBase.ᜀ(bytes, ref offset);
        this.Tail = RecordBase.ᜁ(bytes, ref offset);
    }


    /// <summary>
    /// Create the byte block using the structure data
    /// </summary>
    /// <param name="bytes">Byte block</param>
    /// <param name="offset">Offset from the begining of the byte block where the structure is located</param>
    /// <returns>Size of the structure in bytes</returns>
    internal override int WriteFields(byte[] bytes, int offset)
    {
        RecordBase.ᜀ(bytes, ref offset, this.Version);
        RecordBase.ᜀ(bytes, ref offset, this.Flags);
        RecordBase.ᜀ(bytes, ref offset, this.Count);
        RecordBase.ᜀ(bytes, ref offset, this.Checksum);
        RecordBase.ᜀ(bytes, ref offset, this.Offset);
        RecordBase.ᜀ(bytes, ref offset, this.Weight);
        RecordBase.ᜀ(bytes, ref offset, this.Height);
        RecordBase.ᜀ(bytes, ref offset, this.Size);

        bytes[offset] = this.Kind;
        offset++;
        bytes[offset] = this.Mode;
        offset++;
        RecordBase.ᜀ(bytes, ref offset, this.Left);
        RecordBase.ᜀ(bytes, ref offset, this.Right);
        RecordBase.ᜀ(bytes, ref offset, this.Start);
        RecordBase.ᜀ(bytes, ref offset, this.End);
        RecordBase.ᜀ(bytes, ref offset, this.Tail);

        return SIZE;
    }
}

#endregion
