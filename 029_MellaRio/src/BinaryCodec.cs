/*
 * Static helpers that read and write fixed-layout values in byte arrays using BitConverter byte
 * order: 16-byte regions of four int32s, UTF-16 strings with a count prefix where negative means
 * null and zero means empty, packed dates, and two variable-length integer encodings. Readers that
 * take the offset by ref move it past what they consume, while the others read at a fixed offset.
 * Writers fill a caller-supplied array, which must already be large enough. ResolveEntries
 * combines ReadString with a segment table to split text into segments in a RangeSegmenter and
 * copy entries from a WorkbookContext into them.
 */
using System;

internal class BinaryCodec
{
  /// <summary>
  /// Layout at A_4 is a flag byte whose bit 0 marks a segment table, then a string read by
  /// ReadString and passed to A_2.Text, then an int32 count and that many 4-byte entries, each a
  /// start ushort followed by a key ushort.
  /// </summary>
  internal static void ResolveEntries(WorkbookContext A_0, System.Collections.Hashtable A_1, RangeSegmenter A_2, byte[] A_3, int A_4)
  {
    bool flag = (A_3[A_4] & 1) != 0;
    int start = A_4 + 1;
    A_2.Text(BinaryCodec.ReadString(A_3, ref start));
    if (!flag)
      return;
    int count = System.BitConverter.ToInt32(A_3, start);
    int offset = start + 4;
    for (int index = 0; index < count; ++index)
    {
      int segmentStart = System.BitConverter.ToUInt16(A_3, offset);
      int segmentEnd;
      // A segment ends where the next entry starts, and when this entry's 4 bytes reach the end of
      // A_3 it runs to the end of the text; e.g. entries starting at 0 and 5 over 12 characters
      // give segments 0–5 and 5–12.
      if (offset + 4 == A_3.Length)
        segmentEnd = A_2.Text().Length;
      else
        segmentEnd = System.BitConverter.ToUInt16(A_3, offset + 4);
      CellReference reference = A_2.FindOrAddSegment(segmentStart, segmentEnd - segmentStart);
      int key = System.BitConverter.ToUInt16(A_3, offset + 2);
      // A key at or beyond A_1.Count is skipped, so its segment is still created but gets no
      // copied content; otherwise A_1 maps the key to the index passed to A_0.GetEntry.
      if (key < A_1.Count)
      {
        int entry = (int) A_1[key];
        reference.Target().CopyFrom(A_0.GetEntry(entry));
      }
      offset += 4;
    }
  }

  /// <summary>
  /// This region layout is shared with ReadRegions and both writers: four int32s at offsets 0, 4, 8
  /// and 12, in FirstX, LastX, FirstY, LastY order.
  /// </summary>
  internal static RangeBounds ReadRegion(byte[] A_0, int A_1)
  {
    return new RangeBounds()
    {
      FirstX = System.BitConverter.ToInt32(A_0, A_1),
      LastX = System.BitConverter.ToInt32(A_0, A_1 + 4),
      FirstY = System.BitConverter.ToInt32(A_0, A_1 + 8),
      LastY = System.BitConverter.ToInt32(A_0, A_1 + 12)
    };
  }

  /// <summary>
  /// An int32 count is followed by that many 16-byte regions; a count of zero or below yields an
  /// empty list.
  /// </summary>
  internal static System.Collections.ArrayList ReadRegions(byte[] A_0, int A_1)
  {
    System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
    int int32 = System.BitConverter.ToInt32(A_0, A_1);
    int start = A_1 + 4;
    for (int index = 0; index < int32; ++index)
    {
      RangeBounds bounds = new RangeBounds();
      bounds.FirstX = System.BitConverter.ToInt32(A_0, start);
      bounds.LastX = System.BitConverter.ToInt32(A_0, 4 + start);
      bounds.FirstY = System.BitConverter.ToInt32(A_0, 8 + start);
      bounds.LastY = System.BitConverter.ToInt32(A_0, 12 + start);
      arrayList.Add(bounds);
      start += 16;
    }
    return arrayList;
  }

  /// <summary>
  /// Writes the layout that ReadRegions reads and needs 4 + 16 × Count bytes from A_2; e.g. two
  /// regions take 36 bytes.
  /// </summary>
  internal static void WriteRegions(System.Collections.ArrayList A_0, byte[] A_1, int A_2)
  {
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0.Count), 0, (System.Array) A_1, A_2, 4);
    int num1 = A_2 + 4;
    for (int index = 0; index < A_0.Count; ++index)
    {
      RangeBounds bounds = (RangeBounds) A_0[index];
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(bounds.FirstX), 0, (System.Array) A_1, num1, 4);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(bounds.LastX), 0, (System.Array) A_1, num1 + 4, 4);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(bounds.FirstY), 0, (System.Array) A_1, num1 + 8, 4);
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(bounds.LastY), 0, (System.Array) A_1, num1 + 12, 4);
      num1 += 16;
    }
  }

  internal static void WriteRegion(RangeBounds A_0, byte[] A_1, int A_2)
  {
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0.FirstX), 0, (System.Array) A_1, A_2, 4);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0.LastX), 0, (System.Array) A_1, A_2 + 4, 4);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0.FirstY), 0, (System.Array) A_1, A_2 + 8, 4);
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0.LastY), 0, (System.Array) A_1, A_2 + 12, 4);
  }

  /// <summary>
  /// A negative count gives null and a count of zero gives an empty string, and each of these
  /// consumes only the 4-byte count; otherwise A_1 also moves past 2 bytes per character. An offset
  /// at or past the array end returns null without moving A_1.
  /// </summary>
  internal static string ReadString(byte[] A_0, ref int A_1)
  {
    if (A_1 >= A_0.Length)
      return null;
    int int32 = BitConverter.ToInt32(A_0, A_1);
    A_1 += 4;
    if (int32 < 0)
      return null;
    if (int32 == 0)
      return "";
    string str = System.Text.Encoding.Unicode.GetString(A_0, A_1, int32 * 2);
    A_1 += int32 * 2;
    return str;
  }

  /// <summary>
  /// Two ushorts for year and month are followed by day, hour, minute and second as single bytes; a
  /// zero day byte yields midnight on the first of the month and ignores the time bytes.
  /// </summary>
  internal static System.DateTime ReadDate(byte[] A_0, int A_1)
  {
    int year = BitConverter.ToUInt16(A_0, A_1);
    int month = BitConverter.ToUInt16(A_0, 2 + A_1);
    System.DateTime dateTime;
    if (A_0[4 + A_1] != 0)
      dateTime = new System.DateTime(year, month, (int) A_0[4 + A_1], (int) A_0[5 + A_1], (int) A_0[6 + A_1], (int) A_0[7 + A_1]);
    else
      dateTime = new System.DateTime(year, month, 1);
    return dateTime;
  }

  /// <summary>
  /// This is the inverse of ReadString: null writes four 0xFF bytes, which read back as int32 -1,
  /// an empty string writes a zero count, and any other string writes its character count followed
  /// by its UTF-16 bytes.
  /// </summary>
  internal static void WriteString(byte[] A_0, ref int A_1, string A_2)
  {
    if (A_2 == null)
    {
      for (int index = 0; index < 4; ++index)
        A_0[A_1++] = byte.MaxValue;
      return;
    }
    if (A_2.Length == 0)
    {
      for (int index = 0; index < 4; ++index)
        A_0[A_1++] = 0;
      return;
    }
    System.Array.Copy((System.Array) BitConverter.GetBytes(A_2.Length), 0, (System.Array) A_0, A_1, 4);
    A_1 += 4;
    byte[] bytes = System.Text.Encoding.Unicode.GetBytes(A_2);
    System.Array.Copy((System.Array) bytes, 0, (System.Array) A_0, A_1, bytes.Length);
    A_1 += bytes.Length;
  }

  /// <summary>
  /// Uses the same encoding as ReadString but reads at a fixed offset, so the caller's position is
  /// unchanged.
  /// </summary>
  internal static string ReadSizedString(byte[] A_0, int A_1)
  {
    int int32 = BitConverter.ToInt32(A_0, A_1);
    A_1 += 4;
    if (int32 < 0)
      return null;
    if (int32 == 0)
      return "";
    return System.Text.Encoding.Unicode.GetString(A_0, A_1, int32 * 2);
  }

  /// <summary>
  /// Like ReadSizedString but with a signed 16-bit count, so the text starts 2 bytes in and is at
  /// most 32767 characters.
  /// </summary>
  internal static string ReadShortString(byte[] A_0, int A_1)
  {
    int int16 = BitConverter.ToInt16(A_0, A_1);
    int start = A_1 + 2;
    string str;
    if (int16 < 0)
      str = null;
    else if (int16 == 0)
      str = "";
    else
      str = System.Text.Encoding.Unicode.GetString(A_0, start, int16 * 2);
    return str;
  }

  /// <summary>
  /// A first byte below 128 is the whole value; from 128 up its low 7 bits are added to the next byte
  /// times 128, e.g. 0x81 0x02 gives 1 + 256 = 257.
  /// </summary>
  internal static int ReadVarInt(byte[] A_0, ref int A_1)
  {
    int num1 = 0;
    // A first byte of exactly 128 starts a two-byte value, as WriteVarInt writes it for multiples
    // of 128.
    if (A_0[A_1] < 128)
    {
      num1 = A_0[A_1++];
      return num1;
    }
    num1 += (int) A_0[A_1++] & (int) sbyte.MaxValue;
    num1 += A_0[A_1++] * 128;
    return num1;
  }

  /// <summary>
  /// Stream form of ReadVarInt that takes one or two bytes from A_0.
  /// </summary>
  internal static int ReadVarIntStream(System.IO.BinaryReader A_0)
  {
    int num1 = A_0.ReadByte();
    if (num1 < 128)
      return num1;
    num1 &= sbyte.MaxValue;
    num1 += A_0.ReadByte() << 7;
    return num1;
  }

  /// <summary>
  /// Writes the low 7 bits, then if bits remain sets 0x80 on that byte and writes the rest as a
  /// second byte; e.g. 300 gives 0xAC 0x02. Only values from 0 to 32767 read back unchanged through
  /// ReadVarInt.
  /// </summary>
  internal static void WriteVarInt(byte[] A_0, ref int A_1, int A_2)
  {
    A_0[A_1++] = (byte) (A_2 & sbyte.MaxValue);
    A_2 >>= 7;
    if (A_2 > 0)
    {
      A_0[A_1 - 1] |= 128;
      A_0[A_1++] = (byte) A_2;
    }
  }

  /// <summary>
  /// Reads up to four 7-bit groups, least significant first; a byte below 128 ends the value and is
  /// added whole.
  /// </summary>
  internal static int ReadPackedInt(byte[] A_0, ref int A_1)
  {
    int num1 = 0;
    for (int index = 0; index < 4; ++index)
    {
      if (A_0[A_1] >= 128)
      {
        num1 += ((int) A_0[A_1++] & (int) sbyte.MaxValue) << index * 7;
      }
      else
      {
        num1 += A_0[A_1++] << index * 7;
        return num1;
      }
    }
    return num1;
  }

  /// <summary>
  /// Stream form of ReadPackedInt that reads one byte at a time from A_0.
  /// </summary>
  internal static int ReadPackedIntStream(System.IO.BinaryReader A_0)
  {
    int num1 = 0;
    for (int num2 = 0; num2 < 4; ++num2)
    {
      int num3 = A_0.ReadByte();
      if (num3 >= 128)
      {
        num1 += (num3 & sbyte.MaxValue) << num2 * 7;
      }
      else
      {
        num1 += num3 << num2 * 7;
        return num1;
      }
    }
    return num1;
  }

  /// <summary>
  /// Writes 7-bit groups low first and sets 0x80 on each byte that has more to follow, so 300 gives
  /// 0xAC 0x02 and 0 gives one zero byte. It stops after four bytes, so values up to 2^28 − 1 read
  /// back unchanged.
  /// </summary>
  internal static void WritePackedInt(byte[] A_0, ref int A_1, int A_2)
  {
    for (int index = 0; index < 4; ++index)
    {
      A_0[A_1] = (byte) (A_2 & sbyte.MaxValue);
      A_2 >>= 7;
      if (A_2 <= 0)
      {
        ++A_1;
        return;
      }
      A_0[A_1++] |= 128;
    }
  }

  public BinaryCodec()
  {
  }
}
