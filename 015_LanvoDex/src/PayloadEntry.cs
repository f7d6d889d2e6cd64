/*
 * Serializes a 16-bit code followed by a nested payload, in the same order for reading and
 * writing; the constructor creates the payload so both methods can use it directly.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
internal partial class PayloadEntry : RecordBase2
{
  internal PayloadRecord GetPayload()
  {
    return payload;
  }

  protected override void ReadFields(BinaryReader reader)
  {
    code = reader.ReadUInt16();
    payload.Read(reader);
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    writer.Write(code);
    payload.Write(writer);
  }

  public PayloadEntry()
  {
    payload = new PayloadRecord();
  }
}
