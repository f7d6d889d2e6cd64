/*
 * Holds the ten PANOSE font classification values, each stored as one byte. ReadFields,
 * WriteFields and ToBytes all use the same fixed order, from family type first to x-height last,
 * so output from either write path reads back field for field. CreateDefault gives a record in
 * which every field is PAN_ANY.
 */
using System.IO;

internal partial class PanoseClassification : SerializableBase
{
 [System.Runtime.CompilerServices.SpecialName]
 internal FamilyType Family()
 {
  return abgt;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void Family(FamilyType A_0)
 {
  abgt = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal SerifStyle Serif()
 {
  return abgu;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void Serif(SerifStyle A_0)
 {
  abgu = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Weight WeightValue()
 {
  return abgv;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void WeightValue(Weight A_0)
 {
  abgv = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Proportion ProportionValue()
 {
  return abgw;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void ProportionValue(Proportion A_0)
 {
  abgw = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Contrast ContrastValue()
 {
  return abgx;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void ContrastValue(Contrast A_0)
 {
  abgx = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal StrokeVariation Stroke()
 {
  return abgy;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void Stroke(StrokeVariation A_0)
 {
  abgy = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal ArmStyle Arms()
 {
  return abgz;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void Arms(ArmStyle A_0)
 {
  abgz = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Letterform LetterformValue()
 {
  return abha;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void LetterformValue(Letterform A_0)
 {
  abha = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Midline MidlineValue()
 {
  return abhb;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void MidlineValue(Midline A_0)
 {
  abhb = A_0;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal Height XHeight()
 {
  return abhc;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void XHeight(Height A_0)
 {
  abhc = A_0;
 }

 /// <summary>
 /// Each byte is cast straight to its enum with no range check, so a value outside the defined
 /// members is kept as it is and written back unchanged.
 /// </summary>
 protected override void ReadFields(BinaryReader A_0)
 {
  Family((FamilyType)A_0.ReadByte());
  Serif((SerifStyle)A_0.ReadByte());
  WeightValue((Weight)A_0.ReadByte());
  ProportionValue((Proportion)A_0.ReadByte());
  ContrastValue((Contrast)A_0.ReadByte());
  Stroke((StrokeVariation)A_0.ReadByte());
  Arms((ArmStyle)A_0.ReadByte());
  LetterformValue((Letterform)A_0.ReadByte());
  MidlineValue((Midline)A_0.ReadByte());
  XHeight((Height)A_0.ReadByte());
 }

 /// <summary>
 /// The output order must match ReadFields exactly; swapping two of these lines would swap those
 /// two values on the next read.
 /// </summary>
 protected override void WriteFields(BinaryWriter A_0)
 {
  A_0.Write((byte)Family());
  A_0.Write((byte)Serif());
  A_0.Write((byte)WeightValue());
  A_0.Write((byte)ProportionValue());
  A_0.Write((byte)ContrastValue());
  A_0.Write((byte)Stroke());
  A_0.Write((byte)Arms());
  A_0.Write((byte)LetterformValue());
  A_0.Write((byte)MidlineValue());
  A_0.Write((byte)XHeight());
 }

 /// <summary>
 /// Returns the same ten bytes that WriteFields emits, in the same order, for callers that need an
 /// array instead of a stream; change both lists together whenever the layout changes.
 /// </summary>
 internal byte[] ToBytes()
 {
  return new byte[]
  {
   (byte)Family(),
   (byte)Serif(),
   (byte)WeightValue(),
   (byte)ProportionValue(),
   (byte)ContrastValue(),
   (byte)Stroke(),
   (byte)Arms(),
   (byte)LetterformValue(),
   (byte)MidlineValue(),
   (byte)XHeight()
  };
 }

 /// <summary>
 /// Sets each of the ten fields to PAN_ANY; the order of these setter calls does not matter,
 /// because each one writes a separate field.
 /// </summary>
 internal static PanoseClassification CreateDefault()
 {
  PanoseClassification panose = new PanoseClassification();
  panose.Arms(ArmStyle.PAN_ANY);
  panose.ContrastValue(Contrast.PAN_ANY);
  panose.Family(FamilyType.PAN_ANY);
  panose.XHeight(Height.PAN_ANY);
  panose.LetterformValue(Letterform.PAN_ANY);
  panose.MidlineValue(Midline.PAN_ANY);
  panose.ProportionValue(Proportion.PAN_ANY);
  panose.Serif(SerifStyle.PAN_ANY);
  panose.Stroke(StrokeVariation.PAN_ANY);
  panose.WeightValue(Weight.PAN_ANY);
  return panose;
 }
}
