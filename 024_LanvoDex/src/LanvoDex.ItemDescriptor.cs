/*
 * Reads and writes an item record as a BinaryHelper field, a 32-bit Flags value, and then two more
 * BinaryHelper fields.
 */
using System;
using System.IO;

internal partial class ItemDescriptor : RecordBase2
{
    private int flags;

    internal int Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        adxs = BinaryHelper.ddd(reader);
        Flags = reader.ReadInt32();
        adxt = BinaryHelper.ddd(reader);
        adxu = BinaryHelper.ddc(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        // The write order adxs, Flags, adxt, adxu must match the order Deserialize reads.
        BinaryHelper.ddb(writer, adxs);
        writer.Write(Flags);
        BinaryHelper.ddb(writer, adxt);
        BinaryHelper.ddb(writer, adxu);
    }

    public ItemDescriptor()
    {
    }
}
