internal class TableDirectoryEntry {
  public const int Size = 16;
  public int Checksum;
  public uint Length;
  public uint Offset;
  public string Tag;

  public static TableDirectoryEntry Read(BigEndianReader reader) {
    TableDirectoryEntry entry = new TableDirectoryEntry();
    entry.Tag = new string(reader.absu(4));
    entry.Checksum = reader.abss();
    entry.Offset = reader.absu();
    entry.Length = reader.absu();
    return entry;
  }

  public void Write(ByteWriter writer) {
    for (int i = 0; i < Tag.Length; i++) {
      writer.absm((byte)Tag[i]);
    }
    writer.absn(Checksum);
    writer.absm(Offset);
    writer.absm(Length);
  }

  public static int ComputeChecksum(byte[] data) {
    return ComputeChecksum(data, 0, data.Length);
  }

  public static int ComputeChecksum(byte[] data, int offset, int length) {
    int sum = 0;
    int position = offset;
    int wordCount = length / 4;
    int b0, b1, b2;
    for (int i = 0; i < wordCount; i++) {
      b0 = data[position++];
      b1 = data[position++];
      b2 = data[position++];
      int b3 = data[position++];
      sum += b3 | b2 << 8 | b1 << 16 | b0 << 24;
    }
    b0 = position < length ? data[position++] : 0;
    b1 = position < length ? data[position++] : 0;
    b2 = position < length ? data[position] : 0;
    sum += b2 << 8 | b1 << 16 | b0 << 24;
    return sum;
  }
}
