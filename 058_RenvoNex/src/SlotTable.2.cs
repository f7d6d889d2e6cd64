using System;

/// <summary> Node holding a fixed table of range slots. </summary>
internal class SlotTable : Node
{
 private ushort version;

 /// <summary> An array of 128 slots. </summary>
 private readonly RangeIndex[] slots = new RangeIndex[128];

 /// <summary>
 /// The constructor argument is named offset but is stored as the version.
 /// </summary>
 public SlotTable(ushort offset)
 {
  version = offset;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public RangeIndex[] Slots()
 {
  return slots;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public ushort __n5feceb66ffc86f38d952786c()
 {
  return version;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Version(ushort value)
 {
  version = value;
 }

 /// <summary>
 /// Every SlotTable reports the fixed code 66, whatever its contents.
 /// </summary>
 [System.Runtime.CompilerServices.SpecialName]
 public int Code()
 {
  return 66;
 }
}
