// A table record of a TrueType table directory (tag, checksum, offset, length), under the names its one caller gives
// it (PackageWriter.WriteTo). Held by no folder under this name; the readable twin is 024/062 TableRecord (Tag,
// CheckSum, Offset, Length, WriteTo, ComputeChecksum: the sum of the big-endian 32-bit words, the last one padded
// with zeros).
internal class XmpDataBlockEntry
{
    public string EntryName;
    public uint DataBlockSize;
    public uint DataBlockOffset;
    public int CheckSum;

    public void WriteTo(BinaryOutput writer)
    {
        for (int i = 0; i < 4; i++)
        {
            writer.Write((byte)(i < this.EntryName.Length ? this.EntryName[i] : ' '));
        }
        writer.Write(this.CheckSum);
        writer.Write(this.DataBlockOffset);
        writer.Write(this.DataBlockSize);
    }

    public static int CalculateCheckSum(byte[] data)
    {
        int sum = 0;
        for (int i = 0; i < data.Length; i += 4)
        {
            int word = 0;
            for (int j = 0; j < 4; j++)
            {
                word = (word << 8) | (i + j < data.Length ? data[i + j] : 0);
            }
            sum += word;
        }
        return sum;
    }
}
