/*
 * Serializes nine 16-bit fields, keeping six and discarding three on read; Write puts the fixed
 * values 1, 15 and 0 into those three slots, so whatever was read there is not round-tripped.
 */
using System;
using System.IO;

internal class FixedHeader : RecordBase
{
    internal ushort Kind { get; set; }

    /// <summary>
    /// Only Read sets Count, so a freshly constructed header writes 0 here.
    /// </summary>
    internal ushort Count { get; private set; }

    internal ushort Size { get; set; }

    internal short OriginX { get; set; }

    internal short OriginY { get; set; }

    internal short Extent { get; set; }

    protected override void Read(BinaryReader A_0)
    {
        Kind = A_0.ReadUInt16();
        Count = A_0.ReadUInt16();
        A_0.ReadUInt16();
        Size = A_0.ReadUInt16();
        A_0.ReadUInt16();
        A_0.ReadUInt16();
        OriginX = A_0.ReadInt16();
        OriginY = A_0.ReadInt16();
        Extent = A_0.ReadInt16();
    }

    protected override void Write(BinaryWriter A_0)
    {
        A_0.Write(Kind);
        A_0.Write(Count);
        A_0.Write((Int16)1);
        A_0.Write(Size);
        A_0.Write((UInt16)15);
        A_0.Write((UInt16)0);
        A_0.Write(OriginX);
        A_0.Write(OriginY);
        A_0.Write(Extent);
    }

    public FixedHeader()
    {
    }
}
