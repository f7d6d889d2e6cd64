/*
 * Reads and writes a 512-byte block. The block holds Count + 1 values in LongValues, then Count
 * values in ShortValues, then zero padding, with Count itself at offset 511. ReadBody needs the
 * count before it can read the lists, so it jumps to the end of the block first. WriteBody checks
 * that the list sizes agree with Count before writing.
 */
using System;
using System.Collections;
using System.IO;

internal partial class OffsetTable : Record
{
    internal ArrayList ShortValues
    {
        get
        {
            return shortValues;
        }
    }
    internal ArrayList LongValues
    {
        get
        {
            return longValues;
        }
    }
    internal short Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
        }
    }
    protected override void ReadBody(BinaryReader reader)
    {
        // Skips to offset 511 and reads the count byte, then steps back 512 bytes (511 plus the
        // byte just read) to the start of the block.
        reader.BaseStream.Position += 511L;
        Count = NumberIo.ReadByte(reader);
        reader.BaseStream.Position -= 512L;
        // The loop uses <=, so there is one more long value than Count. A count of 3 reads 4 long
        // values and then 3 short values.
        for (short i = 0; i <= Count; i += 1)
        {
            LongValues.Add(NumberIo.ReadUInt32(reader));
        }
        for (short i = 0; i < Count; i += 1)
        {
            ShortValues.Add(NumberIo.ReadByte(reader));
        }
    }
    protected override void WriteBody(BinaryWriter writer)
    {
        if (LongValues.Count - 1 != ShortValues.Count)
        {
            throw new Exception("Add exception");
        }
        if (ShortValues.Count != Count)
        {
            throw new Exception("Add exception");
        }
        long start = writer.BaseStream.Position;
        foreach (long value in LongValues)
        {
            NumberIo.Write(writer, value);
        }
        foreach (short value in ShortValues)
        {
            NumberIo.Write(writer, value);
        }
        {
            // Padding fills the block up to offset 511 so the count lands where ReadBody looks for
            // it. If the data already reaches 511 bytes there is no room, and the method throws.
            short written = (short)(writer.BaseStream.Position - start);
            if (written >= 511)
            {
                throw new Exception("Error: position is wrong");
            }
            writer.Write(new byte[511 - written]);
            NumberIo.Write(writer, Count);
        }
    }
    public OffsetTable()
    {
        shortValues = new ArrayList();
        longValues = new ArrayList();
    }
}
