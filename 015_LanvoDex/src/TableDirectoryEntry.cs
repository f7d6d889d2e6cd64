/*
 * Reads and writes 16-byte table directory entries, and computes the checksum of a byte range as a
 * sum of big-endian 32-bit words.
 */
using System;

internal class TableDirectoryEntry
{
    public const int HeaderLength = 16;
    public int Index;
    public uint Offset;
    public uint Length;
    public string Tag;
    public static TableDirectoryEntry Read(BigEndianReader3 reader)
    {
        // The field order in the stream is tag, Index, Length, then Offset, and Write keeps this
        // order.
        return new TableDirectoryEntry
        {
            Tag = new string(reader.ReadChars(4)),
            Index = reader.ReadBigEndianInt32(),
            Length = reader.ReadBigEndianUInt32(),
            Offset = reader.ReadBigEndianUInt32()
        };
    }
    public void Write(BigEndianWriter2 writer)
    {
        // Each tag character is written as one byte, so the entry is 16 bytes only when Tag has
        // exactly 4 characters.
        for (int i = 0; i < this.Tag.Length; i++)
        {
            writer.WriteByte((byte)this.Tag[i]);
        }
        writer.WriteBigEndianInt32(this.Index);
        writer.WriteBigEndianUInt32(this.Length);
        writer.WriteBigEndianUInt32(this.Offset);
    }
    public static int ComputeChecksum(byte[] data)
    {
        return TableDirectoryEntry.ComputeChecksumRange(data, 0, data.Length);
    }
    public static int ComputeChecksumRange(byte[] data, int offset, int length)
    {
        // The sum is a plain int, so in an unchecked context it wraps on overflow.
        int sum = 0;
        int index = offset;
        int end = offset + length;
        int wordCount = length / 4;
        for (int i = 0; i < wordCount; i++)
        {
            int first = data[index++];
            int second = data[index++];
            int third = data[index++];
            int fourth = data[index++];
            sum += fourth | third << 8 | second << 16 | first << 24;
        }
        // Leftover bytes are padded with zeros to form one last word. For a length of 6, bytes
        // 0x12 and 0x34 become 0x12340000. When the length is a multiple of 4, the padded word is
        // 0.
        int tailFirst = index < end ? data[index++] : 0;
        int tailSecond = index < end ? data[index++] : 0;
        int tailThird = index < end ? data[index] : 0;
        sum += 0 | tailThird << 8 | tailSecond << 16 | tailFirst << 24;
        return sum;
    }
}
