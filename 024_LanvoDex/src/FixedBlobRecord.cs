/*
 * Reads and writes a record body that is a raw byte array whose length is set at construction.
 */
using System.IO;
#nullable disable
internal partial class FixedBlobRecord : RecordBase
{
  internal FixedBlobRecord(int length)
  {
    this.byteCount = length;
  }

  public byte[] Payload()
  {
    return this.payloadBytes;
  }

  public void Payload(byte[] value)
  {
    this.payloadBytes = value;
  }

  protected override void Read(BinaryReader reader)
  {
    // Near the end of the stream, ReadBytes can return fewer than byteCount bytes.
    this.Payload(reader.ReadBytes(this.byteCount));
  }

  protected override void Write(BinaryWriter writer)
  {
    // A null payload writes nothing at all.
    if (this.Payload() == null)
      return;
    writer.Write(this.Payload());
  }
}
