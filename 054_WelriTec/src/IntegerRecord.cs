/*
 * Stores a list of integers as record type 10, where each value is read and written as its own
 * fixed-size entry.
 */
using System;
using System.Collections;
using System.IO;

internal class IntegerRecord : RecordBase
{
    private readonly ArrayList values = new ArrayList();

    internal int this[int index]
    {
        get
        {
            return (int)values[index];
        }
    }

    internal void Add(int value)
    {
        values.Add(value);
    }


    /// <summary>
    /// Reads one entry: it skips a 16-bit field, keeps the Int32 after it and skips the trailing
    /// Int32.
    /// </summary>
    protected override void ReadRecord(string name, BinaryReader reader)
    {
        reader.ReadUInt16();
        int index2 = reader.ReadInt32();
        values.Add(index2);
        reader.ReadInt32();
    }


    protected override int ItemCount()
    {
        return values.Count;
    }

    protected override int RecordType()
    {
        return 10;
    }

    /// <summary>
    /// Writes one header and one entry per value, in the same layout that ReadRecord expects.
    /// </summary>
    protected override void WriteRecord(BinaryWriter writer)
    {
        foreach (int value in values)
        {
            RecordBase.WriteHeader("", writer);
            writer.Write((System.Int16)(256));
            writer.Write(value);
            writer.Write(-1);
        }
    }

}
