/*
 * Serializes a fixed 512-byte block made of a list of 32-bit values, a list of PaddedShort
 * entries, zero padding, and a count byte at offset 511. There is always one more 32-bit value
 * than there are entries: a count of 3 means four values followed by three entries.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class ChunkedRecord : SerializableBase
{
 [System.Runtime.CompilerServices.SpecialName]
 internal ArrayList Entries()
 {
  return abgn;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal ArrayList Extras()
 {
  return abgo;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal short Flags()
 {
  return abgp;
 }

 [System.Runtime.CompilerServices.SpecialName]
 internal void Flags(short A_0)
 {
  abgp = A_0;
 }

 protected override void ReadFields(BinaryReader A_0)
 {
  // The count sits in the last byte, so the reader jumps forward to it and then seeks back 512
  // bytes to the block start.
  A_0.BaseStream.Position += 511L;
  Flags(BinaryHelper.ReadByteAsShort(A_0));
  A_0.BaseStream.Position -= 512L;
  for (short num = 0; num <= Flags(); num++)
  {
   Extras().Add(BinaryHelper.ReadUInt32AsLong(A_0));
  }
  for (short num2 = 0; num2 < Flags(); num2++)
  {
   PaddedShort value = new PaddedShort();
   value.Read(A_0);
   Entries().Add(value);
  }
 }

 protected override void WriteFields(BinaryWriter A_0)
 {
  // Rejects lists that disagree with the count.
  if (Extras().Count - 1 != Entries().Count || Entries().Count != Flags())
  {
   throw new Exception(PdfNamedAction.b("", 16));
  }
  long num = A_0.BaseStream.Position;
  foreach (long value in Extras())
  {
   BinaryHelper.WriteInt32FromLong(A_0, value);
  }
  foreach (PaddedShort spr in Entries())
  {
   spr.Write(A_0);
  }
  short num3 = (short)(A_0.BaseStream.Position - num);
  // Content of 511 bytes or more leaves no room before the count byte.
  if (num3 >= 511)
  {
   throw new Exception(PdfNamedAction.b("", 16));
  }
  A_0.Write(new byte[511 - num3]);
  BinaryHelper.WriteByteFromShort(A_0, Flags());
 }

 public ChunkedRecord()
 {
  abgn = new ArrayList();
  abgo = new ArrayList();
 }
}
