/// <summary>
/// Reads and writes ElementRecord entries in slots alongside long values. ReadEntry decodes a
/// record and then moves the stream to the slot start plus hjr(), which skips any bytes the record
/// left unread. WriteEntry zero-pads a record shorter than 22 bytes. FindEntry matches a key
/// against the longs in hjn and returns the item at the same index in hjp, so the two lists must
/// stay aligned.
/// </summary>
internal class ObjectRecordEntry : BinaryValue
{
 public ObjectRecordEntry(long value) : base(value)
 {
  hjs(26L);
 }

 public ObjectRecordEntry()
 {
  hjs(26L);
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal System.Collections.ArrayList Entries()
 {
  return hjn;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal System.Collections.ArrayList Offsets()
 {
  return hjp;
 }

 protected override object ReadValue(System.IO.BinaryReader reader)
 {
  return BinaryHelper.hlf(reader);
 }

 protected override object ReadEntry(System.IO.BinaryReader reader)
 {
  long start = reader.BaseStream.Position;
  ElementRecord record = new ElementRecord();
  record.__n5feceb66ffc86f38d952786c(reader);
  reader.BaseStream.Position = start + hjr();
  return record;
 }

 protected override void WriteValue(System.IO.BinaryWriter writer, object value)
 {
  BinaryHelper.hle(writer, (long)value);
 }

 protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
 {
  long start = writer.BaseStream.Position;
  ElementRecord record = (ElementRecord)value;
  record.__n353767b239099863e13ca954(writer);
  long written = writer.BaseStream.Position - start;
  if (written < 22L)
  {
   writer.Write(new byte[22 - written]);
  }
 }

 internal ElementRecord FindEntry(long key)
 {
  int found = -1;
  for (int i = 0; i < hjn.Count; i++)
  {
   if ((long)hjn[i] == key)
   {
    found = i;
    break;
   }
  }

  // No match returns null, and with duplicate keys the first one found wins.
  if (found == -1)
  {
   return null;
  }

  return Offsets()[found] as ElementRecord;
 }
}
