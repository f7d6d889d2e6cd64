/*
 * Reads and writes a 32-bit word whose low 30 bits are Payload and whose bit 30 is Flagged;
 * reading a word with bit 31 set throws an Exception.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class PackedFlags : SerializableBase
{
    internal long Payload
    {
        get { return pbz; }
        set { pbz = value; }
    }

    internal bool Flagged
    {
        get { return pca; }
        set { pca = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        long value = BinaryHelper.ReadUInt32AsLong(reader);
        // For 0x40000005 this yields Payload 5 and Flagged true. For 0x80000000, both values are
        // assigned before the throw below, so the instance keeps them.
        Payload = value & 0x3FFFFFFF;
        Flagged = ((value >> 30) & 1) == 1;
        if (((value >> 31) & 1) != 0)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }
    }

    protected override void Write29(BinaryWriter writer)
    {
        long value = Payload;
        if (Flagged)
        {
            // Sets bit 30, the bit Read takes as Flagged.
            value |= 0x40000000;
        }
        BinaryHelper.WriteInt32FromLong(writer, value);
    }

    public PackedFlags()
    {
    }
}
