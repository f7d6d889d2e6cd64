internal partial class PackedFlagRecord : BinaryRecord
{
 [System.Runtime.CompilerServices.SpecialName]
 public short Code()
 {
  return index;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Code(short value)
 {
  index = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public bool IsFlagged()
 {
  return hasFlag;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void IsFlagged(bool value)
 {
  hasFlag = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public uint Offset()
 {
  return offset;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Offset(uint value)
 {
  offset = value;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public short Level()
 {
  return level;
 }

 [System.Runtime.CompilerServices.SpecialName]
 public void Level(short value)
 {
  level = value;
 }

 protected override void Read(System.IO.BinaryReader reader)
 {
  // The first word packs the index into its low 12 bits and the flag into bit 12; for example
  // 0x1ABC gives index 2748 with the flag set, and bits 13 to 15 are ignored.
  ushort packed = reader.ReadUInt16();
  index = (short)(packed & 4095);
  hasFlag = (packed >> 12 & 1) == 1;
  offset = reader.ReadUInt32();
  packed = reader.ReadUInt16();
  // Level is the top 12 bits of the last word, and its low 4 bits are dropped.
  level = (short)(packed >> 4);
 }

 protected override void Write(System.IO.BinaryWriter writer)
 {
  // An index outside 0 to 4095 would run into the flag bit, and a level above 4095 loses its high
  // bits in the 16-bit cast, so only values in those ranges survive a write followed by a read.
  ushort packed = (ushort)(index | ((hasFlag) ? 4096 : 0));
  writer.Write(packed);
  writer.Write(offset);
  writer.Write((ushort)(level << 4));
 }
}
