/*
 * Serializes nine 16-bit fields, 18 bytes in all: flags, identifier, an unused value, offset, two
 * more unused values, then left, top and right. Read discards the three unused values and Write
 * replaces them with 1, 15 and 0, so whatever they held in the input is not kept on a round trip.
 */
using System.IO;

internal partial class MetricsRecord : SerializableBase
{
 internal ushort GetFlags()
 {
  return flags;
 }

 internal void SetFlags(ushort value)
 {
  flags = value;
 }
 internal ushort GetIdentifier()
 {
  return identifier;
 }
 internal ushort GetOffset()
 {
  return offset;
 }

 internal void SetOffset(ushort value)
 {
  offset = value;
 }
 internal short GetLeft()
 {
  return left;
 }

 internal void SetLeft(short value)
 {
  left = value;
 }
 internal short GetTop()
 {
  return top;
 }

 internal void SetTop(short value)
 {
  top = value;
 }
 internal short GetRight()
 {
  return right;
 }

 internal void SetRight(short value)
 {
  right = value;
 }

 protected override void Read(BinaryReader reader)
 {
  SetFlags(reader.ReadUInt16());
  // Identifier has no setter, so reading a record is the only way its value changes.
  identifier = reader.ReadUInt16();
  reader.ReadUInt16();
  SetOffset(reader.ReadUInt16());
  reader.ReadUInt16();
  reader.ReadUInt16();
  SetLeft(reader.ReadInt16());
  SetTop(reader.ReadInt16());
  SetRight(reader.ReadInt16());
 }

 protected override void Write(BinaryWriter writer)
 {
  writer.Write(GetFlags());
  writer.Write(GetIdentifier());
  writer.Write((short)1);
  writer.Write(GetOffset());
  writer.Write((ushort)15);
  writer.Write((ushort)0);
  writer.Write(GetLeft());
  writer.Write(GetTop());
  writer.Write(GetRight());
 }

 public MetricsRecord()
 {
 }
}
