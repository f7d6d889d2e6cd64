/// <summary>
/// Represents one 16-byte entry of a font table directory: a four-character tag, a checksum, an
/// offset and a length, read and written big-endian. Write emits one byte per tag character, so the
/// entry is 16 bytes only when Tag has exactly four characters. ComputeChecksum adds the given
/// bytes as big-endian 32-bit words. A trailing partial word is padded with zero bytes. For
/// example, 7 bytes give one full word plus a remainder a,b,c, which is added as
/// (a&lt;&lt;24)|(b&lt;&lt;16)|(c&lt;&lt;8).
/// </summary>
internal class TableRecord
{
    public const int RecordSize = 0x10;
    public int Checksum;
    public uint Length;
    public uint Offset;
    public string Tag;

    public static TableRecord Read(BigEndianReader2 A_0)
    {
        return new TableRecord { Tag = new string(A_0.ReadCharArray(4)), Checksum = A_0.ReadInt32(), Offset = A_0.ReadUInt32(), Length = A_0.ReadUInt32() };
    }

    //*** Write -> writes fields to a BigEndianWriter ***//
    public void Write(BigEndianWriter A_0)
    {
        for (int i = 0; i < this.Tag.Length; i++) //loop for writing values of chars in field Tag
        {
            A_0.WriteByte(unchecked((byte) this.Tag[i]));
        }
        A_0.WriteInt32(this.Checksum);
        A_0.WriteUInt32(this.Offset);
        A_0.WriteUInt32(this.Length);
    }

    //*** returns checksum of the whole array ***//
    public static int ComputeChecksum(byte[] A_0)
    {
        return ComputeChecksum(A_0, 0, A_0.Length);
    }

    //*** returns checksum(adds all 4-byte groups) modulo 2^32 ***//
    public static int ComputeChecksum(byte[] A_0, int A_1, int A_2)
    {
        int num = 0;
        int index = A_1;
        int end = A_1 + A_2;
        // Counts only whole 4-byte words; the 0 to 3 bytes left over are handled after the loop.
        int num3 = A_2 / 4;
        for (int i = 0; i < num3; i++)
        {
            byte num4 = A_0[index++];
            byte num5 = A_0[index++];
            byte num6 = A_0[index++];
            byte num7 = A_0[index++];
            int num8 = ((num7 | (num6 << 8)) | (num5 << 0x10)) | (num4 << 0x18);
            num += num8;
        }
        // Each leftover byte is read only while index stays inside the range, and missing bytes
        // count as zero. For example, leftover 0x01 0x02 adds 0x01020000, and no leftover adds 0.
        int num9 = (index < end) ? A_0[index++] : 0;
        int num10 = (index < end) ? A_0[index++] : 0;
        int num12 = (index < end) ? A_0[index] : 0;
        int num11 = ((0 | (num12 << 8)) | (num10 << 0x10)) | (num9 << 0x18);
        return (num + num11);
    }
}
