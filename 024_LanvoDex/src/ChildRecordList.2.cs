internal partial class ChildRecordList : BinaryRecord
{
 [System.Runtime.CompilerServices.SpecialName]
 public System.Collections.ArrayList Records()
 {
  return children;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Records(System.Collections.ArrayList value)
 {
  children = value;
 }

 protected override void ReadBody(System.IO.BinaryReader reader)
 {
  // Reads a length prefix, then decodes Record objects until the stream reaches that many bytes
  // past the prefix. A zero length gives no children, and new children are added to whatever list
  // is already held.
  int length = BinaryHelper.hlg(reader);
  long end = reader.BaseStream.Position + length;
  while (reader.BaseStream.Position < end)
  {
   Record record = new Record();
   record.__n5feceb66ffc86f38d952786c(reader);
   Records().Add(record);
  }
 }

 protected override void WriteBody(System.IO.BinaryWriter writer)
 {
  // The sum of each child's ajna() is written as the prefix that ReadBody uses as its byte bound,
  // so it must equal the bytes the children then write.
  int length = 0;
  foreach (Record record in Records())
  {
   length += record.ajna();
  }

  BinaryHelper.hle(writer, length);
  foreach (Record record in Records())
  {
   record.__n353767b239099863e13ca954(writer);
  }
 }

 public override bool Equals2(object obj)
 {
  ChildRecordList other = obj as ChildRecordList;
  if (other == null)
  {
   return false;
  }

  if (Records().Count != other.Records().Count)
  {
   return false;
  }

  for (int i = 0; i < Records().Count; i++)
  {
   // Children are compared pairwise by position, so the same records in another order are unequal.
   if (!Records()[i].Equals(other.Records()[i]))
   {
    return false;
   }
  }

  return true;
 }

 public ChildRecordList()
 {
  children = new System.Collections.ArrayList();
 }
}
