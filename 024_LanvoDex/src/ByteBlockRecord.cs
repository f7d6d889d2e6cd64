using System.IO;

/// <summary>
/// Represents a record holding a count followed by a block of bytes.
/// </summary>
internal class ByteBlockRecord : RecordBase
{
  private int count;
  private byte[] payload;

  public ByteBlockRecord()
  {
  }

  /// <summary>
  /// Gets or sets the count that sizes the payload.
  /// </summary>
  internal int Count
  {
    get { return count; }
    set { count = value; }
  }

  /// <summary>
  /// Gets or sets the payload bytes.
  /// </summary>
  internal byte[] Payload
  {
    get { return payload; }
    set { payload = value; }
  }

  /// <summary>
  /// Reads the record from the stream.
  /// </summary>
  protected override void ReadFields(BinaryReader br)
  {
    Count = BinaryHelper.hqi(br);
    Payload = br.ReadBytes(GetPayloadLength(br, Count));
  }

  private static int GetPayloadLength(BinaryReader br, int count)
  {
    if (count < 0)
      throw new InvalidDataException("Record count must not be negative.");
    // Widened to long so doubling a count near int.MaxValue cannot overflow before the range
    // check.
    long length = (long)count * 2;
    Stream stream = br.BaseStream;
    if (stream.CanSeek)
      length = System.Math.Min(length, System.Math.Max(0L, stream.Length - stream.Position));
    if (length > int.MaxValue)
      throw new InvalidDataException("Record payload is too large.");
    return (int)length;
  }

  /// <summary>
  /// Writes the record into the stream.
  /// </summary>
  protected override void WriteFields(BinaryWriter bw)
  {
    BinaryHelper.hqg(bw, Count);
    // Writes whatever Payload holds; its length is not checked against Count.
    bw.Write(Payload);
  }
}
