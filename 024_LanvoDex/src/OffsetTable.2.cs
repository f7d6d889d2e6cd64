/*
 * Stores four 32-bit integers and serializes them as 16 bytes in the order offset, checksum,
 * count, length. That order differs from the order the accessors are declared in. ReadFields and
 * WriteFields must keep the same order for a written table to read back correctly.
 */
using System.IO;

internal partial class OffsetTable : RecordBase
{
    internal int GetLength()
    {
        {
            return length;
        }
    }
    internal void SetLength(int value)
    {
        {
            length = value;
        }
        
    }
    internal int GetOffset()
    {
        {
            return offset;
        }
    }
    internal void SetOffset(int value)
    {
        {
            offset = value;
        }
        
    }
    internal int GetCount()
    {
        {
            return count;
        }
    }
    internal void SetCount(int value)
    {
        {
            count = value;
        }
        
    }
    internal int GetChecksum()
    {
        {
            return checksum;
        }
    }
    internal void SetChecksum(int value)
    {
        {
            checksum = value;
        }
        
    }
    protected override void ReadFields(BinaryReader reader)
    {
        while (true)
        {
            // No value is checked on read, so any four integers are accepted. Each field is set
            // through its setter in stream order.
            SetOffset(reader.ReadInt32());
            SetChecksum(reader.ReadInt32());
            SetCount(reader.ReadInt32());
            SetLength(reader.ReadInt32());
            return;
        }
    }
    protected override void WriteFields(BinaryWriter writer)
    {
        while (true)
        {
            // Writes the fields in the same order ReadFields reads them. Changing only one of the
            // two methods would swap fields when the table is read back.
            writer.Write(GetOffset());
            writer.Write(GetChecksum());
            writer.Write(GetCount());
            writer.Write(GetLength());
            return;
        }
    }
}
