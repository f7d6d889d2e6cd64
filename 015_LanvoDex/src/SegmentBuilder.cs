/*
 * Decodes a JBIG2 pattern dictionary. It reads flags, a pattern width, a pattern height, and a
 * value taken from four shorts that, plus one, gives the pattern count. It then decodes one wide
 * bitmap that holds all the patterns side by side and slices it into one image per pattern.
 */
using System;
using LanvoDex.Actions;

internal partial class SegmentBuilder : ReaderBase
{
 [System.Runtime.CompilerServices.SpecialName]
 internal int SegmentCount()
 {
  return abdx;
 }

 public SegmentBuilder(Jbig2Decoder A_0)
  : base(A_0)
 {
  abds = new Jbig2FlagsSetter();
  abdy = new ChecksumCalculator();
 }

 public override void Read()
 {
  ReadFlags();
  abdt = Source.ReadShort();
  abdu = Source.ReadShort();
  short[] array2 = new short[4];
  Source.ReadShorts(array2);
  abdv = abdy.oxe(array2);
  if (abdt <= 0 || abdu <= 0 || abdv < 0)
  {
   throw new Exception("Invalid pattern dictionary dimensions.");
  }
  // Both the strip width, width times (value + 1), and that width times the height must fit in an
  // int; for example, width 4 and value 2 give 3 patterns in a 12-pixel strip.
  long totalWidth = ((long)abdv + 1L) * abdt;
  if (totalWidth > int.MaxValue || totalWidth * abdu > int.MaxValue)
  {
   throw new Exception("Pattern dictionary size is out of range.");
  }
  // Both variables take the same flag value, and flag is true only when that value is 1.
  bool flag = abds.GetFlagValue(PdfNamedAction.b("", 0)) == 1;
  int num2 = abds.GetFlagValue(PdfNamedAction.b("", 0));
  if (!flag)
  {
   Buffer.zcq(num2, null);
   Buffer.zcr();
  }
  short[] tox = new short[4];
  short[] toy = new short[4];
  tox[0] = (short)(-abdt);
  toy[0] = 0;
  tox[1] = -3;
  toy[1] = -1;
  tox[2] = 2;
  toy[2] = -2;
  tox[3] = -2;
  toy[3] = -2;
  abdx = abdv + 1;
  ByteImage spr = new ByteImage(abdx * abdt, abdu, Buffer, Cursor, Table);
  spr.ajkn(0);
  spr.ajkn(flag, num2, false, false, null, tox, toy, Primary.mkl() - 7);
  ByteImage[] array = new ByteImage[abdx];
  int i = 0;
  // Each slice starts one pattern width further right: with width 4, the slices start at x = 0, 4
  // and 8.
  for (int num3 = 0; num3 < abdx; num3++)
  {
   array[num3] = spr.ajkn(i, 0, abdt, abdu);
   i += abdt;
  }
  abdw = array;
 }

 internal ByteImage[] GetSegments()
 {
  return abdw;
 }

 private void ReadFlags()
 {
  short value = Source.ReadShort();
  abds.setFlags(value);
 }
}
