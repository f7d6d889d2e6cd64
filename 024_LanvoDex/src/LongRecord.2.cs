/*
 * Sized record that holds a long value and BinaryRecord2 contents, both read and written through
 * the base class hooks.
 */
using System.IO;

internal class LongRecord : SizedRecord
{
  public LongRecord(long length)
    : base(length)
  {
    this.eft(4L);
  }

  protected override object ReadValue(BinaryReader reader)
  {
    return BinaryHelper.pvg(reader);
  }

  protected override object ReadRecord(BinaryReader reader)
  {
    long position = reader.BaseStream.Position;
    BinaryRecord2 record = new BinaryRecord2();
    record.__n5feceb66ffc86f38d952786c(reader);
    // Seeking to start plus efs() leaves a fixed offset however many bytes the record consumed.
    reader.BaseStream.Position = position + this.efs();
    return record;
  }

  protected override void __na4ecdd704d258aa841bb3f9a(
    BinaryWriter writer,
    object value)
  {
    // A boxed int or other non-long value throws InvalidCastException here.
    BinaryHelper.pvf(writer, (long) value);
  }

  protected override void WriteRecord(BinaryWriter writer, object value)
  {
    ((BinaryRecord2) value).__n353767b239099863e13ca954(writer);
  }
}
