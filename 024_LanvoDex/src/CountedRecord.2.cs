/*
 * Reads and writes a five-value record in which only the second value, length, varies. Read throws
 * unless the others are 0, 64, 0 and 10 in that order, and Write emits 0, length, 64, 0 and 10.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class CountedRecord : SerializableBase
{
 internal int GetLength()
 {
  return length;
 }

 internal void SetLength(int value)
 {
  length = value;
 }

 protected override void Read(BinaryReader reader)
 {
  int key = 17;
  if (PrimitiveIO.hvw(reader) != 0)
  {
   throw new Exception(PdfNamedAction.b("臚䉜䈞䉠䌲ᑄ唆坈", key));
  }
  // Length is stored without a range check, so any value read here is accepted.
  length = PrimitiveIO.hvw(reader);
  if (PrimitiveIO.hvw(reader) != 64)
  {
   throw new Exception(PdfNamedAction.b("臚䉜䈞䉠䌲ᑄ唆坈", key));
  }
  if (PrimitiveIO.hvw(reader) != 0)
  {
   throw new Exception(PdfNamedAction.b("臚䉜䈞䉠䌲ᑄ唆坈", key));
  }
  if (PrimitiveIO.hvw(reader) != 10)
  {
   throw new Exception(PdfNamedAction.b("臚䉜䈞䉠䌲ᑄ唆坈", key));
  }
 }

 protected override void Write(BinaryWriter writer)
 {
  PrimitiveIO.hvu(writer, 0);
  PrimitiveIO.hvu(writer, length);
  PrimitiveIO.hvu(writer, 64);
  PrimitiveIO.hvu(writer, 0);
  PrimitiveIO.hvu(writer, 10);
 }

 public CountedRecord()
 {
 }
}
