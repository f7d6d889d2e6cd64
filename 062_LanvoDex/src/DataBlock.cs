/*
 * Holds one table's raw bytes. Read works out the block's size from its 16-bit format value,
 * rewinds, and stores the bytes including that format field. Write writes those bytes out
 * unchanged.
 */
using System;
using LanvoDex.Actions;

internal class DataBlock
{
    private byte[] data;

    private DataBlock()
    {
    }

    public int Length
    {
        get
        {
            return this.data.Length;
        }
    }

    public static DataBlock Read(TableReader reader, int count)
    {
        DataBlock result = new DataBlock();
        long position = reader.BaseStream().Position;
        short format = reader.ReadInt16();
        int length;
        if (format == 0)
        {
            // Format 0 takes count + 1 bytes.
            length = GetFormat0Length(count);
        }
        else if (format == 3)
        {
            length = GetFormat3Length(reader);
        }
        else
        {
            // Any format other than 0 or 3 throws.
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 7));
        }
        // Rewinds so the stored bytes begin at the format field.
        reader.BaseStream().Position = position;
        result.data = reader.ReadBytes(length);
        return result;
    }

    private static int GetFormat0Length(int count)
    {
        return count + 1;
    }

    private static int GetFormat3Length(TableReader reader)
    {
        int rangeCount = reader.ReadUInt16();
        // With rangeCount 2, this gives 3 + 6 + 2 = 11 bytes.
        return 3 + rangeCount * 3 + 2;
    }

    public void Write(DataWriter writer)
    {
        writer.WriteBytes(this.data);
    }
}
