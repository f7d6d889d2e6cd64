/*
 * Reads big-endian values through the wrapped reader: a single byte only when components are 8
 * bits wide, and a header of four floats as a Bounds3.
 */
using System;

internal class RecordReader
{
  private BigEndianReader reader;
  private int bitsPerComponent;
  private int componentCount;

  public RecordReader(BigEndianReader A_0, int A_1, int A_2)
  {
    this.reader = A_0;
    this.bitsPerComponent = A_1;
    this.componentCount = A_2;
  }

  internal byte ReadByte()
  {
    // When bitsPerComponent isn't 8, no byte is read and byte.MaxValue is returned.
    byte num = byte.MaxValue;
    if (this.bitsPerComponent == 8)
    {
      try
      {
        num = (byte) this.reader.ReadByte();
      }
      catch (Exception)
      {
        throw;
      }
    }
    return num;
  }

  /// <summary>
  /// The four floats fill xxk, xya, xxl, xyb in that order.
  /// </summary>
  internal Bounds3 ReadHeader() => new Bounds3()
  {
    xxk = this.reader.ReadSingle(),
    xya = this.reader.ReadSingle(),
    xxl = this.reader.ReadSingle(),
    xyb = this.reader.ReadSingle()
  };
}
