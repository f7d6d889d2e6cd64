/*
 * Rebuilds a glyph table from three packed byte streams. The glyph stream holds each entry's
 * structure and counts, the push stream holds instruction push values, and the code stream holds
 * raw instruction bytes. Unpack loops until the glyph stream runs out, and each entry reads the
 * other two streams in sequence, so all three must line up entry by entry. The rebuilt bytes and
 * their start offsets go into the FontTableSet, and the callback learns whether the offsets need
 * the long format.
 */
using System.IO;

internal class Unpacker
{
  public static void Unpack(FontTableSet tables, byte[] glyphData, byte[] pushData, byte[] codeData, ResultCallback callback)
  {
    using (MemoryStream glyphStream = new MemoryStream(glyphData))
    {
      using (MemoryStream pushStream = new MemoryStream(pushData))
      {
        using (MemoryStream codeStream = new MemoryStream(codeData))
        {
          BinaryStreamReader glyphReader = new BinaryStreamReader((Stream) glyphStream);
          BinaryStreamReader pushReader = new BinaryStreamReader((Stream) pushStream);
          BinaryStreamReader codeReader = new BinaryStreamReader((Stream) codeStream);
          using (MemoryStream outputStream = new MemoryStream())
          {
            CompressedStreamWriter writer = new CompressedStreamWriter((Stream) outputStream);
            OffsetTable offsets = new OffsetTable();
            while (glyphStream.Position < glyphStream.Length)
            {
              // The offset is taken before writing, so an entry that writes nothing still gets a
              // slot of its own.
              offsets.GetOffsets().Add((int) outputStream.Position);
              TableEntry entry = Unpacker.ReadEntry(codeReader, pushReader, glyphReader);
              if (!entry.IsEmpty())
                entry.WriteTo(writer);
              PaddingWriter.Pad((Stream) outputStream, 4);
            }
            // A closing offset marks the end of the last entry, so the table holds one more offset
            // than there are entries: two entries give three offsets.
            offsets.GetOffsets().Add((int) outputStream.Position);
            offsets.Complete();
            callback.Report(offsets.IsLongFormat());
            tables.SetTable(LanvoDex.Actions.PdfNamedAction.b("", 3), outputStream.ToArray());
            tables.SetTable(LanvoDex.Actions.PdfNamedAction.b("", 3), offsets.ToArray());
          }
        }
      }
    }
  }

  private static TableEntry ReadEntry(BinaryStreamReader codeReader, BinaryStreamReader pushReader, BinaryStreamReader glyphReader)
  {
    // Peeks the contour count and steps back two bytes, so the chosen reader reads it again as its
    // own first field. A negative count selects the composite reader.
    short contourCount = glyphReader.ReadInt16();
    glyphReader.GetStream().Position -= 2L;
    if ((int) contourCount >= 0)
      return Unpacker.ReadSimpleEntry(glyphReader, pushReader, codeReader);
    return Unpacker.ReadCompositeEntry(glyphReader, pushReader, codeReader);
  }

  private static TableEntry ReadCompositeEntry(BinaryStreamReader glyphReader, BinaryStreamReader pushReader, BinaryStreamReader codeReader)
  {
    short contourCount = glyphReader.ReadInt16();
    TableEntryDetail detail = new TableEntryDetail();
    detail.ContourCount = contourCount;
    detail.XMin = glyphReader.ReadInt16();
    detail.YMin = glyphReader.ReadInt16();
    detail.XMax = glyphReader.ReadInt16();
    detail.YMax = glyphReader.ReadInt16();
    detail.ReadComponents(glyphReader);
    // Composite entries carry instructions only when the component data says so.
    if (detail.HasInstructions)
      detail.Instructions = Unpacker.ReadInstructions(glyphReader, pushReader, codeReader);
    return (TableEntry) detail;
  }

  private static TableEntry ReadSimpleEntry(BinaryStreamReader glyphReader, BinaryStreamReader pushReader, BinaryStreamReader codeReader)
  {
    short marker = glyphReader.ReadInt16();
    SegmentTable table = new SegmentTable();
    // The marker 32767 means explicit bounds follow, together with the real contour count. Any
    // other marker is the contour count itself, and the bounds are then computed from the points.
    bool hasBounds = marker == (short) 32767;
    if (hasBounds)
    {
      table.ContourCount = glyphReader.ReadInt16();
      table.XMin = glyphReader.ReadInt16();
      table.YMin = glyphReader.ReadInt16();
      table.XMax = glyphReader.ReadInt16();
      table.YMax = glyphReader.ReadInt16();
    }
    else
      table.ContourCount = marker;
    // A count of zero or less returns at once, and no points or instruction data are read from any
    // stream.
    if (table.ContourCount <= 0)
      return (TableEntry) table;
    ChecksumTable endPoints = new ChecksumTable((int) table.ContourCount);
    int lastPoint = 0;
    for (int index = 0; index < (int) table.ContourCount; ++index)
    {
      // End points are stored as deltas from the previous one. Deltas 3 and 4 give end indexes 3
      // and 7, so there are 8 points.
      lastPoint += Unpacker.Read255UShort(glyphReader);
      endPoints.Add(lastPoint);
    }
    int pointCount = lastPoint + 1;
    byte[] flags = glyphReader.ReadBytes(pointCount);
    // One flag byte per point is required, and a short read stops decoding with
    // InvalidDataException.
    if (flags == null || flags.Length < pointCount)
      throw new InvalidDataException();
    table.Points = new ContourPoint[pointCount];
    int x = 0;
    int y = 0;
    for (int index = 0; index < pointCount; ++index)
    {
      SegmentInfo info = SegmentInfo.Read(glyphReader, flags[index]);
      // Coordinates are running sums of the deltas. A point ends a contour when its index is one
      // of the end points.
      x += info.Dx;
      y += info.Dy;
      ContourPoint point = new ContourPoint(info.Dx, info.Dy, x, y, info.OnCurve, endPoints.Contains(index));
      table.Points[index] = point;
    }
    if (!hasBounds)
      table.ComputeBounds();
    table.Instructions = Unpacker.ReadInstructions(glyphReader, pushReader, codeReader);
    return (TableEntry) table;
  }

  private static byte[] ReadInstructions(BinaryStreamReader glyphReader, BinaryStreamReader pushReader, BinaryStreamReader codeReader)
  {
    ushort pushCount = Unpacker.Read255UShort(glyphReader);
    ushort codeSize = Unpacker.Read255UShort(glyphReader);
    using (MemoryStream memoryStream = new MemoryStream())
    {
      CompressedStreamWriter writer = new CompressedStreamWriter((Stream) memoryStream);
      short[] pushValues = Unpacker.ReadPushValues(pushReader, pushCount);
      ShortArrayCodec.Write(writer, pushValues);
      byte[] code = codeReader.ReadBytes((int) codeSize);
      writer.Write(code, 0, code.Length);
      return memoryStream.ToArray();
    }
  }

  private static short[] ReadPushValues(BinaryStreamReader reader, ushort count)
  {
    short[] values = new short[(int) count];
    int index = 0;
    while (index < (int) count)
    {
      short code = reader.ReadByteValue();
      // Code 251 expands to three values and code 252 to five, alternating the value two places
      // back with freshly read values. After 7 and 9, code 251 followed by a read value of 4 gives
      // 7, 9, 7, 4, 7.
      if (code == (short) 251)
      {
        // Both forms need two earlier values and enough room left within the count; otherwise
        // decoding throws InvalidDataException.
        if (index < 2 || index + 3 > (int) count)
          throw new InvalidDataException();
        short repeated = values[index - 2];
        values[index++] = repeated;
        values[index++] = Unpacker.Read255Short(reader);
        values[index++] = repeated;
      }
      else if (code == (short) 252)
      {
        if (index < 2 || index + 5 > (int) count)
          throw new InvalidDataException();
        short repeated = values[index - 2];
        values[index++] = repeated;
        values[index++] = Unpacker.Read255Short(reader);
        values[index++] = repeated;
        values[index++] = Unpacker.Read255Short(reader);
        values[index++] = repeated;
      }
      else
      {
        // Any other byte starts an ordinary value, so it is stepped back over and read whole.
        reader.GetStream().Position -= 1L;
        values[index++] = Unpacker.Read255Short(reader);
      }
    }
    return values;
  }

  /// <summary>
  /// Decodes an unsigned value. 253 means a 16-bit value follows, 255 adds 253 to the next byte,
  /// 254 adds 506, and any other byte is the value itself; so 255 then 10 gives 263.
  /// </summary>
  private static ushort Read255UShort(BinaryStreamReader reader)
  {
    short code = reader.ReadByteValue();
    switch (code)
    {
      case 253:
        return reader.ReadUInt16();
      case 254:
        return (ushort) ((int) reader.ReadByteValue() + 506);
      case 255:
        return (ushort) ((int) reader.ReadByteValue() + 253);
      default:
        return (ushort) code;
    }
  }

  /// <summary>
  /// Decodes a signed value. 253 means a 16-bit value follows directly; otherwise a leading 250
  /// negates the rest. After that, 255 adds 250 to the next byte and 254 adds 500, so 250, 254, 1
  /// gives -501.
  /// </summary>
  private static short Read255Short(BinaryStreamReader reader)
  {
    short code = reader.ReadByteValue();
    if (code == (short) 253)
      return reader.ReadInt16();
    short sign = 1;
    if (code == (short) 250)
    {
      sign = (short) -1;
      code = reader.ReadByteValue();
    }
    short value;
    if (code == (short) 255)
      value = (short) ((int) reader.ReadByteValue() + 250);
    else if (code == (short) 254)
      value = (short) ((int) reader.ReadByteValue() + 500);
    else
      value = code;
    value *= sign;
    return value;
  }
}
