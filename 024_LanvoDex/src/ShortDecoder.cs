/*
 * Decodes a short by counting set bits up to the first clear bit; a nonzero count is then followed
 * by one sign bit, where set means negative.
 */
using System.IO;

internal class ShortDecoder
{
  private readonly BitReader reader;

  public ShortDecoder(MemoryStream stream)
  {
    this.reader = new BitReader(stream, false);
  }

  public short DecodeShort()
  {
    short value = 0;
    while (this.reader.ReadBit())
      value++;
    if (value > 0 && this.reader.ReadBit())
      value *= -1;
    return value;
  }
}
