// The binary-workbook (.xlsb) side of RecordStream, as the sheet/workbook part readers call it: a part's bytes read as
// records, each a record id and a length (both 7 bits per byte, the high bit marking one more byte) before its data.
internal partial class RecordStream
{
  internal RecordStream(byte[] data) : this(new EndianReader(new System.IO.MemoryStream(data)))
  {
  }

  // Record id: one or two bytes.
  internal int sqs()
  {
    int value = reader.ReadByte();
    if ((value & 0x80) != 0)
      value = (value & 0x7F) | ((reader.ReadByte() & 0x7F) << 7);
    return value;
  }

  // Record length: one to four bytes.
  internal int sqt()
  {
    int value = 0;
    for (int i = 0; i < 4; i++)
    {
      int b = reader.ReadByte();
      value |= (b & 0x7F) << (7 * i);
      if ((b & 0x80) == 0)
        break;
    }
    return value;
  }

  // The next count bytes (a record's data).
  internal byte[] sqs(int count) => reader.ReadBytes(count);

  // Skips count bytes.
  internal void sqs(long count) => reader.BaseStream().Seek(count, System.IO.SeekOrigin.Current);
}
