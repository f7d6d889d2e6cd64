/*
 * Holds two four-byte border quads and an Ipat alignment value, and reads or writes them in the
 * order top, bottom, alignment. The two predicates compare all eight quad bytes and the alignment
 * against fixed patterns, so callers can spot these two states without checking each byte.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class CellBorderRecord : SerializableBase
{
 [System.Runtime.CompilerServices.SpecialName]
 internal ByteQuad TopBorder()
 {
  return abgf;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void TopBorder(ByteQuad A_0)
 {
  abgf = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal ByteQuad BottomBorder()
 {
  return abgg;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void BottomBorder(ByteQuad A_0)
 {
  abgg = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Ipat Alignment()
 {
  return abgh;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void Alignment(Ipat A_0)
 {
  abgh = A_0;
 }

 /// <summary>
 /// True only when both quads read 0, 0, 0, 255 and the alignment is ipatAuto; any single differing
 /// byte makes it false.
 /// </summary>
 [System.Runtime.CompilerServices.SpecialName]
 internal bool HasDefaultBorders()
 {
  return TopBorder().GetFirst() == 0
   && TopBorder().GetSecond() == 0
   && TopBorder().GetThird() == 0
   && TopBorder().GetFourth() == 255
   && BottomBorder().GetFirst() == 0
   && BottomBorder().GetSecond() == 0
   && BottomBorder().GetThird() == 0
   && BottomBorder().GetFourth() == 255
   && Alignment() == Ipat.ipatAuto;
 }

 /// <summary>
 /// The same test as HasDefaultBorders, except that every byte of both quads must equal 255.
 /// </summary>
 [System.Runtime.CompilerServices.SpecialName]
 internal bool HasNoBorders()
 {
  return TopBorder().GetFirst() == 255
   && TopBorder().GetSecond() == 255
   && TopBorder().GetThird() == 255
   && TopBorder().GetFourth() == 255
   && BottomBorder().GetFirst() == 255
   && BottomBorder().GetSecond() == 255
   && BottomBorder().GetThird() == 255
   && BottomBorder().GetFourth() == 255
   && Alignment() == Ipat.ipatAuto;
 }

 /// <summary>
 /// Reads through the quads the getters return, so the constructor's allocations must be in place;
 /// the alignment follows as a 16-bit value.
 /// </summary>
 protected override void ReadFields(BinaryReader A_0)
 {
  TopBorder().Read(A_0);
  BottomBorder().Read(A_0);
  Alignment((Ipat)A_0.ReadUInt16());
 }

 protected override void WriteFields(BinaryWriter A_0)
 {
  TopBorder().Write(A_0);
  BottomBorder().Write(A_0);
  A_0.Write((ushort)Alignment());
 }

 public CellBorderRecord()
 {
  abgf = new ByteQuad();
  abgg = new ByteQuad();
 }
}
