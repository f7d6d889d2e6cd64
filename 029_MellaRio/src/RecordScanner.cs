/*
 * Encodes single values into small tagged byte entries, decodes and checks such entries, and walks
 * a stream of tagged entries to copy cell values out of referenced sheets. EncodeValue writes a
 * 4-byte length and then a tag byte with its payload. DecodeValue and ValidateEntry read that same
 * layout back when given offset -1. Shorts, ints, doubles and dates all become a tag-0x1F entry
 * carrying a double, and strings become a tag-0x17 entry holding a 16-bit character count and
 * UTF-16 text. ReadRecords steps over each entry by a size chosen from its tag, and for
 * single-cell and range entries it fills details with the computed values of matching cells in
 * target.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;

partial class RecordScanner
{
    /// <summary>
    /// The value must not be null, because GetType is called on it. Byte 4 holds the tag and bytes
    /// 0-3 hold the entry length that BitConverter.ToInt32 reads back in DecodeValue.
    /// </summary>
    internal static byte[] EncodeValue(object value)
    {
      switch(System.Type.GetTypeCode(value.GetType()))
      {
        case System.TypeCode.Int16:
          {
            // Worked example for the int 5: byte 0 is 0x09, so bytes 0-3 read back as the length 9
            // on the usual little-endian platform. Byte 4 is the tag 0x1F and bytes 5-12 hold 5.0.
            // The last four bytes stay zero.
            var buffer = new byte[17];
            buffer[0] = 0x09;
            buffer[4] = 0x1F;
            // The short is widened to a double, so DecodeValue returns a double rather than a
            // short. The Int32 case below does the same.
            System.Array.Copy(System.BitConverter.GetBytes((double)((short)value)), 0, buffer, 5, 8);
            return buffer;
          }
        case System.TypeCode.Int32:
          {
            var buffer = new byte[17];
            buffer[0] = 0x09;
            buffer[4] = 0x1F;
            System.Array.Copy(System.BitConverter.GetBytes((double)((int)value)), 0, buffer, 5, 8);
            return buffer;
          }
        case System.TypeCode.Double:
          {
            var buffer = new byte[17];
            buffer[0] = 0x09;
            buffer[4] = 0x1F;
            System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, buffer, 5, 8);
            return buffer;
          }
        case System.TypeCode.String:
          {
            var stringValue = (string)value;
            // For "ab" the buffer is 7 + 4 + 4 = 15 bytes. The stored length counts only the tag,
            // the 2-byte count and the characters (3 + 4 = 7), which is the check DecodeValue
            // applies.
            var buffer = new byte[7 + 2 * stringValue.Length + 4];
            System.Array.Copy(System.BitConverter.GetBytes(3 + 2 * stringValue.Length), 0, buffer, 0, 4);
            buffer[4] = 0x17;
            // The count is cast to ushort, so the text's length wraps for strings longer than
            // 65535 characters.
            System.Array.Copy(System.BitConverter.GetBytes((ushort)stringValue.Length), 0, buffer, 5, 2);
            System.Array.Copy(System.Text.Encoding.Unicode.GetBytes(stringValue), 0, buffer, 7, stringValue.Length * 2);
            return buffer;
          }
        case System.TypeCode.DateTime:
          {
            var buffer = new byte[17];
            buffer[0] = 0x09;
            buffer[4] = 0x1F;
            // A date is stored under the same 0x1F tag as a number, with the 8 bytes from
            // FormatDetector.ToSerialDate as its payload. It therefore decodes as a double.
            System.Array.Copy(System.BitConverter.GetBytes(FormatDetector.ToSerialDate((System.DateTime)value, false)), 0, buffer, 5, 8);
            return buffer;
          }
        default:
          {
            // Any other type code, for example Int64, Boolean or Decimal, gives no entry.
            return null;
          }
      }
    }

    /// <summary>
    /// With offset -1 the entry's length comes from the Int32 at the start of data and the tag is
    /// read at index 4. Otherwise the whole array length is taken as the entry length, so the array
    /// must contain just this entry. Null means an empty or malformed entry.
    /// </summary>
    internal static object DecodeValue(byte[] data, int offset)
    {
        var length = data.Length;
        if (offset == -1)
        {
            length = System.BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        if (length == 0)
        {
            return null;
        }
        switch(data[offset])
        {
          case 0x17:
            {
              var count = (int)System.BitConverter.ToUInt16(data, offset + 1);
              // The size must match exactly. A count of 2 needs a length of 7, and any other
              // length is rejected instead of being read.
              if (3 + 2 * count != length)
              {
                  return null;
              }
              // The text starts three bytes after the tag, after the tag byte and the 2-byte
              // count.
              return System.Text.Encoding.Unicode.GetString(data, offset + 2 + 1, 2 * count);
            }
          case 0x1E:
            if (length != 3)
            {
                return null;
            }
            // A 3-byte entry holds a 16-bit unsigned number, which is returned as an int.
            return ((int)System.BitConverter.ToUInt16(data, 1 + offset));
          case 0x1F:
            if (length != 9)
            {
                return null;
            }
            return System.BitConverter.ToDouble(data, 1 + offset);
          default:
            return null;
        }
    }

    /// <summary>
    /// Applies the same tag and size checks as DecodeValue without building a value. When
    /// numericOnly is set, string entries fail even if they are well formed. Unlike DecodeValue, a
    /// zero length is not treated specially.
    /// </summary>
    internal static bool ValidateEntry(byte[] data, int offset, bool numericOnly)
    {
        var length = data.Length;
        if (offset == -1)
        {
            length = System.BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        switch(data[offset])
        {
          case 0x17:
            {
              if (numericOnly)
              {
                  return false;
              }
              var count = (int)System.BitConverter.ToUInt16(data, offset + 1);
              return 3 + 2 * count == length;
            }
          case 0x1E:
            return length == 3;
          case 0x1F:
            return length == 9;
          default:
            return false;
        }
    }

    /// <summary>
    /// Scans from position up to end, moving position by each entry's size. A tag with no case ends
    /// the scan at once. Only the 0x3A/0x5A/0x7A and 0x3B/0x5B/0x7B groups read cells, and
    /// compactLayout decides their field layout and, for ranges, their size.
    /// </summary>
    internal static void ReadRecords(byte[] data, int position, int end, WorkbookContext source, WorkbookContext target,
      int sheetIndex, Hyperlink3 details, bool compactLayout)
    {
        // With -1 the stream carries its own Int32 byte count at index 0, and scanning covers
        // bytes 4 to 4 + count.
        if (position == -1)
        {
            position = 4;
            end = position + System.BitConverter.ToInt32(data, 0);
        }
        while (position < end)
        {
            switch(data[position])
            {
              case 0x01: case 0x02:
                position += 7;
                break;
              case 0x03: case 0x04: case 0x05: case 0x06: case 0x07: case 0x08: case 0x09: case 0x0A:
              case 0x0B: case 0x0C: case 0x0D: case 0x0E: case 0x0F: case 0x10: case 0x11: case 0x12:
              case 0x13: case 0x14: case 0x15: case 0x16:
                position += 1;
                break;
              case 0x17:
                {
                  var length = (int)System.BitConverter.ToUInt16(data, position + 1);
                  // The step is the tag, the 2-byte count and two bytes per character, so a count
                  // of 3 moves 9 bytes.
                  position += (ushort)(2 * length + 3);
                }
                break;
              case 0x18:
                // For this tag the entry size depends on the byte that follows it.
                if (data[position + 1] == 0x19)
                {
                    position += 14;
                }
                else if (data[position + 1] == 0x1D)
                {
                    position += 6;
                }
                else
                {
                    position += 1;
                }
                break;
              case 0x19:
                // When the next byte is 0x04, the ushort after it gives a number of 2-byte items,
                // so a value of 2 moves 2*2 + 6 = 10 bytes.
                if (data[position + 1] == 0x04)
                {
                    var skip = System.BitConverter.ToUInt16(data, position + 2);
                    position += skip * 2 + 6;
                }
                else
                {
                    position += 4;
                }
                break;
              case 0x1C: case 0x1D:
                position += 2;
                break;
              case 0x1E: case 0x21: case 0x29: case 0x41: case 0x49: case 0x61: case 0x69:
                position += 3;
                break;
              case 0x22: case 0x42: case 0x62:
                position += 4;
                break;
              case 0x23: case 0x43: case 0x63:
                position += 5;
                break;
              case 0x24: case 0x26: case 0x27: case 0x28: case 0x2A: case 0x2C: case 0x39:
              case 0x44: case 0x46: case 0x47: case 0x48: case 0x4A: case 0x4C: case 0x59:
              case 0x64: case 0x66: case 0x67: case 0x68: case 0x6A: case 0x6C: case 0x79:
                position += 7;
                break;
              case 0x1F: case 0x3C: case 0x5C: case 0x7C:
                position += 9;
                break;
              case 0x25: case 0x2B: case 0x2D: case 0x45: case 0x4B: case 0x4D: case 0x65: case 0x6B: case 0x6D:
                position += 13;
                break;
              case 0x20: case 0x40: case 0x60:
                position += 15;
                break;
              case 0x3D: case 0x5D: case 0x7D:
                // For these tags the size depends on the layout: 13 bytes in the compact layout
                // and 15 bytes otherwise.
                if (compactLayout)
                {
                    position += 13;
                }
                else
                {
                    position += 15;
                }
                break;
              case 0x3A: case 0x5A: case 0x7A:
                {
                  int sheet;
                  int row;
                  int column;
                  // In the compact layout the sheet is a ushort at +1, the row a ushort at +5 and
                  // the column a single byte at +7. Both layouts use 9 bytes for this entry.
                  if (compactLayout)
                  {
                      sheet = System.BitConverter.ToUInt16(data, position + 1);
                      if (sheet >= target.Count)
                      {
                          position += 9;
                          // This break leaves the switch, not the loop. Scanning therefore goes on
                          // at the next entry, and the same holds for every early skip below.
                          break;
                      }
                      row = System.BitConverter.ToUInt16(data, position + 5);
                      column = data[position + 7];
                  }
                  else
                  {
                      var reference = (int)System.BitConverter.ToUInt16(data, position + 1);
                      // An entry is used only when kmb of its reference equals sheetIndex. kma of
                      // the reference then gives the target sheet, which must lie in the range 0
                      // to target.Count - 1.
                      if (source.rgr().kmb(reference) != sheetIndex)
                      {
                          position += 9;
                          break;
                      }
                      sheet = source.rgr().kma(reference);
                      if (sheet < 0 || sheet >= target.Count)
                      {
                          position += 9;
                          break;
                      }
                      row = System.BitConverter.ToInt32(data, position + 3);
                      if (row < 0)
                      {
                          position += 9;
                          break;
                      }
                      // The column is read with ReferenceCodec.ReadUInt14 at +7, after the 4-byte
                      // row at +3.
                      column = ReferenceCodec.ReadUInt14(data, position + 7);
                  }
                  var allocator = target.rgm(sheet).jvi();
                  var cell = allocator.GetCellOrCreate(row, column);
                  // Nothing is recorded when GetCellOrCreate returns null. GetOrCreateDetail is
                  // called only after a cell is found.
                  if (cell != null)
                  {
                      var values = details.GetOrCreateDetail(sheet);
                      values.SetValue(row, column, cell.ComputedValue());
                  }
                  position += 9;
                }
                break;
              case 0x3B: case 0x5B: case 0x7B:
                {
                  int sheet;
                  int firstRow;
                  int lastRow;
                  int firstColumn;
                  int lastColumn;
                  // The compact range takes 13 bytes: sheet at +1, first and last row as ushorts
                  // at +5 and +7, and first and last column as bytes at +9 and +11. The wide form
                  // takes 15 bytes, with Int32 rows at +3 and +7 and 14-bit columns at +11 and
                  // +13.
                  if (compactLayout)
                  {
                      sheet = System.BitConverter.ToUInt16(data, position + 1);
                      if (sheet >= target.Count)
                      {
                          position += 13;
                          break;
                      }
                      firstRow = System.BitConverter.ToUInt16(data, position + 5);
                      lastRow = System.BitConverter.ToUInt16(data, position + 7);
                      firstColumn = data[position + 9];
                      lastColumn = data[position + 11];
                  }
                  else
                  {
                      var reference = (int)System.BitConverter.ToUInt16(data, position + 1);
                      if (source.rgr().kmb(reference) != sheetIndex)
                      {
                          position += 15;
                          break;
                      }
                      sheet = source.rgr().kma(reference);
                      if (sheet < 0 || sheet >= target.Count)
                      {
                          position += 15;
                          break;
                      }
                      firstRow = System.BitConverter.ToInt32(data, position + 3);
                      lastRow = System.BitConverter.ToInt32(data, position + 7);
                      if (firstRow < 0)
                      {
                          position += 15;
                          break;
                      }
                      firstColumn = ReferenceCodec.ReadUInt14(data, position + 11);
                      lastColumn = ReferenceCodec.ReadUInt14(data, position + 13);
                  }
                  var allocator = target.rgm(sheet).jvi();
                  // The row >= firstRow test ends the loop if row++ wraps past int.MaxValue.
                  // Without it, a lastRow of int.MaxValue would never end the loop. A lastRow
                  // below firstRow gives no rows.
                  for (var row = firstRow; row <= lastRow && row >= firstRow; row++)
                  {
                      // Rows that GetRowHandle returns no handle for are skipped entirely.
                      var track = allocator.GetRowHandle(row);
                      if (track == null)
                      {
                          continue;
                      }
                      for (var column = firstColumn; column <= lastColumn; column++)
                      {
                          // Each value is stored under the loop's (row, column) pair for whatever
                          // cell FindEventAtOrAfter returns for that column.
                          var cell = track.FindEventAtOrAfter(column);
                          if (cell != null)
                          {
                              var values = details.GetOrCreateDetail(sheet);
                              values.SetValue(row, column, cell.ComputedValue());
                          }
                      }
                  }
                  // The range has already been read, so the position moves past the whole entry
                  // for the current layout.
                  if (compactLayout)
                  {
                      position += 13;
                  }
                  else
                  {
                      position += 15;
                  }
                }
                break;
              default:
                // Any unlisted tag ends the scan, and entries after it are left unread.
                return;
            }
        }
    }
}
