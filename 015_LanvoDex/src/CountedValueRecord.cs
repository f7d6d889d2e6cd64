/*
 * Holds one Int32 amount, read and written as a four-byte integer.
 */
using System;
using System.IO;

internal class CountedValueRecord : SerializableBase
{
    private Int32 amount;

    internal Int32 Amount()
    {
        return amount;
    }

    internal void Amount(Int32 value)
    {
        amount = value;
    }
    protected override void SerializeBody(BinaryReader reader)
    {
        // Reading keeps only the low 22 bits, so 0x00400001 reads back as 1.
        Amount(reader.ReadInt32() & 0x3fffff);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        writer.Write(Amount());
    }
}
