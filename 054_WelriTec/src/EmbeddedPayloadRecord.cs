/*
 * Holds a byte payload stored as a 16-byte GUID, a 4-byte length and then the bytes. Read parses
 * that layout from a stream, and Write emits it using the static recordId.
 */
using System;
using System.IO;

internal class EmbeddedPayloadRecord : RecordBase
{
  private byte[] payload;
  private static Guid recordId;

  /// <summary>
  /// The payload stays null until Read fills it.
  /// </summary>
  internal EmbeddedPayloadRecord(int type, int length)
    : base(type, length)
  {
  }

  internal EmbeddedPayloadRecord(int type, byte[] data)
    : base(type, data.Length + 20)
  {
    this.payload = data;
  }

  internal override void Read(BinaryReader reader)
  {
    byte[] guidBytes = reader.ReadBytes(16);
    Guid guid = new Guid(guidBytes);
    int count = reader.ReadInt32();
    Stream stream = reader.BaseStream;
    if (stream.CanSeek)
    {
      // On a seekable stream the count is clamped to the bytes left, so a stored length of 1000
      // with 10 bytes remaining reads only 10.
      long remaining = Math.Max(0L, stream.Length - stream.Position);
      if ((long) count > remaining)
        count = (int) remaining;
    }
    this.payload = reader.ReadBytes(count);
  }

  internal override void Write(BinaryWriter writer)
  {
    byte[] guidBytes = EmbeddedPayloadRecord.recordId.ToByteArray();
    writer.Write(guidBytes);
    writer.Write(this.payload.Length);
    writer.Write(this.payload);
  }

  internal byte[] Payload
  {
    get
    {
      return this.payload;
    }
  }

  static EmbeddedPayloadRecord()
  {
    EmbeddedPayloadRecord.recordId = new Guid("00000000-0000-0000-0000-000000000000");
  }
}
