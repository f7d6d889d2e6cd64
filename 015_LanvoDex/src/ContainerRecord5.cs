/*
 * Reads a properties record, then a run of HeaderRecord4 children whose count comes from the
 * properties payload, and writes both back in the same order.
 */
using System.Collections;
using System.IO;

internal partial class ContainerRecord5 : SerializableBase
{
 [System.Runtime.CompilerServices.SpecialName]
 public TaggedPayloadRecord Properties()
 {
  return abfy;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Properties(TaggedPayloadRecord A_0)
 {
  abfy = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ArrayList Children()
 {
  return abfz;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Children(ArrayList A_0)
 {
  abfz = A_0;
 }

 protected override void SerializeBody(BinaryReader A_0)
 {
  Properties().Read(A_0);
  ushort num = Properties().Payload.anpt().agcv();
  // Children are read through a tagged reader over the same stream, with its flag set when agcx is
  // positive.
  TaggedBinaryReader spr = new TaggedBinaryReader(A_0.BaseStream, abfy.Payload().anpt().agcx() > 0);
  for (int num2 = 0; num2 < num; num2++)
  {
   HeaderRecord4 item = new HeaderRecord4();
   item.Read(spr);
   Children().Add(item);
  }
 }

 /// <summary>
 /// No child count is written, so Children must match the count held in Properties for the data to
 /// read back.
 /// </summary>
 protected override void SerializeBody(BinaryWriter A_0)
 {
  Properties().Write(A_0);
  foreach (HeaderRecord4 spr in Children())
  {
   spr.Write(A_0);
  }
 }

 public ContainerRecord5()
 {
  abfy = new TaggedPayloadRecord();
  abfz = new ArrayList();
 }
}
