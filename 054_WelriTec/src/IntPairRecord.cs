/*
 * Holds two 32-bit integers and moves them to or from a stream through BinaryIoHelper, always
 * first then second. The stream constructor reads both values at once.
 */
using System.IO;

internal class IntPairRecord : BinaryIoHelper
{
  internal int FirstValue;
  internal int SecondValue;
  internal IntPairRecord(Stream stream)
  {
    ReadValues(stream);
  }
  internal IntPairRecord(int firstValue, int secondValue)
  {
    this.FirstValue = firstValue;
    this.SecondValue = secondValue;
  }
  internal void WriteValues(Stream stream)
  {
    BinaryIoHelper.WriteInt32(stream, this.FirstValue);
    BinaryIoHelper.WriteInt32(stream, this.SecondValue);
  }
  internal void ReadValues(Stream stream)
  {
    this.FirstValue = BinaryIoHelper.ReadInt32(stream);
    this.SecondValue = BinaryIoHelper.ReadInt32(stream);
  }
}
