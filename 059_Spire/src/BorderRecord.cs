/*
 * Packs two groups of enum settings into fixed-width bit fields, then a 32-bit Flags value, and
 * wraps the bytes under code 45 through BitWriter.EncodeVariableLength. Every field starts at its
 * default, so callers set only the fields they need before calling Serialize.
 */
using System;
internal class BorderRecord
{
  public Style TopStyle;
  public Weight TopWidth;
  public Unit TopColor;
  public Orientation RightStyle;
  public Style RightStyle2;
  public Weight RightWidth;
  public Unit RightColor;
  public uint Flags;
  public BorderRecord()
  {
    this.TopStyle = Style.Standard;
    this.TopWidth = Weight.Normal;
    this.TopColor = Unit.Default;
    this.RightStyle = Orientation.Default;
    this.RightStyle2 = Style.Standard;
    this.RightWidth = Weight.Normal;
    this.RightColor = Unit.Default;
    this.Flags = 0u;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    // Widths are 4 zero bits, then 2+1+1, 4+2+1+1, so each enum value must fit its width; for
    // example, TopStyle must be between 0 and 3.
    writer.WriteBits(0u, 4);
    writer.WriteBits((uint) this.TopStyle, 2);
    writer.WriteBits((uint) this.TopWidth, 1);
    writer.WriteBits((uint) this.TopColor, 1);
    writer.WriteBits((uint) this.RightStyle, 4);
    writer.WriteBits((uint) this.RightStyle2, 2);
    writer.WriteBits((uint) this.RightWidth, 1);
    writer.WriteBits((uint) this.RightColor, 1);
    writer.WriteUInt32(this.Flags);
    return BitWriter.EncodeVariableLength(45u, writer.Buffer);
  }
}
