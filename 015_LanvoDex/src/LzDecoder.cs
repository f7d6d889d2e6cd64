/*
 * Decompresses a byte array whose bit-level header holds, for Version0, one flag bit asking for a
 * final run-length pass, then a 24-bit count handed to DecodeBlock. The helpers serve
 * back-references: DecodeLength and DecodeDistance turn a symbol of 256 or more, plus extra table
 * codes, into a length and distance, and ReadHistory fetches earlier output from the stream,
 * falling back on the tables' preset pattern for distances reaching before its start.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;
using System;
using System.IO;
using System.Linq;

partial class LzDecoder
{
  public static byte[] Decompress(byte[] data)
  {
    return LzDecoder.Decompress(data, LzCompVersion.Version0);
  }

  private static byte[] Decompress(byte[] data, LzCompVersion version)
  {
    MemoryStream memoryStream = null;
    // Null and empty input are both rejected with ArgumentNullException.
    if (data == null || data.Length == 0)
      throw new ArgumentNullException(PdfNamedAction.b("\x0006ho~z{BobgWw}l\x007}\x0002=H\x0002", 6));
    memoryStream = new MemoryStream(data);
    try
    {
      bool flag = false;
      byte[] numArray;
      byte[] buffer;
      BitReader2 reader = new BitReader2(memoryStream, true);
      if (version == LzCompVersion.Version0)
        flag = reader.ReadBit();
      int count = (int) reader.ReadBits(24);
      numArray = LzDecoder.DecodeBlock(reader, count);
      if (flag)
        buffer = RleDecoder.Decompress(numArray);
      else
        buffer = numArray;
      return buffer;
    }
    finally
    {
      if (memoryStream != null)
        memoryStream.Dispose();
    }
  }

  private static byte ReadHistoryByte(LzwCodeTables tables, Stream stream, int distance)
  {
    return LzDecoder.ReadHistory(tables, stream, distance, 1)[0];
  }

  private static byte[] ReadHistory(LzwCodeTables tables, Stream stream, int distance, int count)
  {
    int patternLength = tables.Pattern().Length;
    // Refuses references further back than the pattern covers, and copies longer than their
    // distance, so the source range ends at or before the current position.
    if (stream.Position - distance < -patternLength)
      throw new InvalidOperationException(PdfNamedAction.b("\x0011ltiwliDlqpoj&Er\x006p}w|ju}s)", 9));
    if (count > distance)
      throw new InvalidOperationException(PdfNamedAction.b("\x0011ltiwliDlqpoj&Er\x006p}w|ju}s)", 9));
    byte[] numArray = new byte[count];
    long offset = stream.Position - (long) distance;
    // Example: pattern length 10, position 3, distance 5, count 4 gives offset -2, so pattern
    // bytes 8 and 9 fill slots 0 and 1, and stream bytes 0 and 1 fill slots 2 and 3.
    if (offset < 0L)
    {
      long start = offset + patternLength;
      long available = patternLength - start;
      long length = Math.Min(available, (long) count);
      Array.Copy(tables.Pattern(), start, numArray, 0L, length);
    }
    if (offset + (long) count > 0L)
    {
      long position = Math.Max(0L, offset);
      int readLength = (int) (offset + (long) count - position);
      byte[] buffer = LzDecoder.ReadAt(stream, position, readLength);
      Array.Copy(buffer, 0, numArray, count - readLength, readLength);
    }
    return numArray;
  }

  private static byte[] ReadAt(Stream stream, long offset, int count)
  {
    long position = stream.Position;
    byte[] numArray = new byte[count];
    stream.Position = offset;
    stream.Read(numArray, 0, count);
    // Restoring the position lets the caller keep writing where it left off.
    stream.Position = position;
    return numArray;
  }

  private static int DecodeLength(LzwCodeTables tables, BitReader2 reader, int symbol)
  {
    int code = (symbol - 256) % 8;
    int length = 0;
    while (true)
    {
      // Each round appends the code's low two bits; a set 4 bit asks for another code from the
      // second table. Symbol 257 gives code 1, length 1, result 3.
      length <<= 2;
      length += code & 3;
      if ((code & 4) == 0)
        break;
      code = tables.SecondTable().DecodeSymbol(reader);
    }
    length += 2;
    return length;
  }

  private static int DecodeDistance(LzwCodeTables tables, BitReader2 reader, int symbol)
  {
    int count = (symbol - 256) / 8 + 1;
    int distance = 0;
    int index = 0;
    while (index < count)
    {
      // Reads count codes, shifting three bits each; symbol 264 gives count 2, and codes 1 then 5
      // give 13, returned as 14.
      int bits = tables.FirstTable().DecodeSymbol(reader);
      distance <<= 3;
      distance += bits;
      ++index;
    }
    ++distance;
    return distance;
  }
}
