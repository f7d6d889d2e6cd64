/*
 * Holds four 32-bit integers and stores them as 16 little-endian bytes.
 */
using System.IO;

internal partial class QuadIntRecord : SerializableBase
{
 internal int GetAlpha()
 {
  return alpha;
 }

 internal void SetAlpha(int value)
 {
  alpha = value;
 }
 internal int GetBeta()
 {
  return beta;
 }

 internal void SetBeta(int value)
 {
  beta = value;
 }
 internal int GetGamma()
 {
  return gamma;
 }

 internal void SetGamma(int value)
 {
  gamma = value;
 }
 internal int GetDelta()
 {
  return delta;
 }

 internal void SetDelta(int value)
 {
  delta = value;
 }

 protected override void Read(BinaryReader reader)
 {
  // The stream order is beta, delta, gamma, alpha rather than declaration order. Read and Write
  // must keep this same order, or the values come back swapped after a round trip.
  SetBeta(reader.ReadInt32());
  SetDelta(reader.ReadInt32());
  SetGamma(reader.ReadInt32());
  SetAlpha(reader.ReadInt32());
 }

 protected override void Write(BinaryWriter writer)
 {
  writer.Write(GetBeta());
  writer.Write(GetDelta());
  writer.Write(GetGamma());
  writer.Write(GetAlpha());
 }

 public QuadIntRecord()
 {
 }
}
