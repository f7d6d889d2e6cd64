/*
 * Reads a stream bit by bit, keeping one buffered byte and the index of the next bit in it.
 * ReadBits packs consecutive ReadBit results into a long, with the first bit highest. The order
 * flag only selects the per-index mask from GetMask, and ReadBits rejects the
 * least-significant-first order.
 */
using System;
using System.IO;
using LanvoDex.Actions;

#nullable disable
#pragma warning disable 1591

internal class BitReader
{
  private const int BitsPerByte = 8;
  private readonly BinaryReader reader;
  private readonly bool msbFirst;
  private byte currentByte;
  private int bitPosition;

  public BitReader(Stream stream, bool msbFirst)
  {
    this.reader = new BinaryReader(stream);
    this.currentByte = 0;
    this.bitPosition = 0;
    this.msbFirst = msbFirst;
  }

  public bool ReadBit()
  {
    // A new byte is read only when the index has wrapped to 0; at stream end BinaryReader.ReadByte
    // throws EndOfStreamException.
    if (this.bitPosition == 0)
      this.currentByte = this.reader.ReadByte();
    bool bit = this.IsCurrentBitSet();
    ++this.bitPosition;
    if (this.bitPosition == BitsPerByte)
      this.bitPosition = 0;
    return bit;
  }

  public long ReadBits(int count)
  {
    if (!this.msbFirst)
      throw new NotSupportedException(PdfNamedAction.b("Сꦒꄴ嬶⍸괺굼ꬾ开ᨂ", 10));
    if (count < 0 || count > 63)
      throw new ArgumentOutOfRangeException(PdfNamedAction.b("Сꦒꄴ嬶⍸괺굼ꬾ开ᨂ", 10));
    if (count == 0)
      return 0L;
    long result = 0L;
    // The first bit read lands highest: count 3 reading 1,0,1 adds masks 4 and 1, giving 5.
    long mask = 1L << count - 1;
    for (int index = 0; index < count; ++index)
    {
      result += this.ReadBit() ? mask : 0L;
      mask >>= 1;
    }
    return result;
  }

  private bool IsCurrentBitSet()
  {
    return BitHelper.ᜀ(this.currentByte, this.GetCurrentMask());
  }

  private static long GetMask(int position, int width, bool msbFirst)
  {
    // Most-significant-first starts at 128 for width 8 and shifts right once per position, so
    // position 2 gives 32; the other order gives 1 << position.
    long mask = msbFirst ? 1 << width - 1 : 1;
    for (int index = 0; index < position; ++index)
      mask = msbFirst ? mask >> 1 : mask << 1;
    return mask;
  }

  private byte GetCurrentMask()
  {
    return (byte) BitReader.GetMask(this.bitPosition, BitsPerByte, this.msbFirst);
  }
}
