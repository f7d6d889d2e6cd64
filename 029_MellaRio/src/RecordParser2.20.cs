/*
 * Converts single values to and from a small length-prefixed binary record, and walks a token byte
 * stream to copy referenced cell values into an external link. Serialize writes a 4-byte length in
 * BitConverter byte order, then a type token, then the payload. Deserialize and ValidateRecord
 * read that layout back when given offset -1; with any other offset they treat the whole array's
 * length as the record length. ReadRecords steps over each token by its fixed or encoded size, and
 * for cell and area reference tokens it stores the target workbook's cell values on the link, per
 * sheet.
 */
using System;
using System.Text;

internal partial class RecordParser2 {
  internal static byte[] Serialize(object value) {
    byte[] result;
    string text;
    // Double, Int32, Int16 and DateTime all become 0x1f records holding a double, so they read
    // back as doubles: Int32 5 returns 5.0. Any other type yields null, and a null value throws at
    // GetType.
    switch (Type.GetTypeCode(value.GetType())) {
      case System.TypeCode.Double:
        // Layout is 17 bytes: bytes 0-3 hold the length 9 (token plus double), byte 4 the token,
        // bytes 5-12 the double, and bytes 13-16 stay zero.
        result = new byte[17];
        result[0] = 0x09;
        result[4] = 0x1f;
        Array.Copy(BitConverter.GetBytes((double)value), 0, result, 5, 8);
        break;
      case System.TypeCode.Int32:
        result = new byte[17];
        result[0] = 0x09;
        result[4] = 0x1f;
        Array.Copy(BitConverter.GetBytes((double)(int)value), 0, result, 5, 8);
        break;
      case System.TypeCode.String:
        text = (string)value;
        // For "ab" the buffer is 7+4+4=15 bytes. The prefix is 3+4=7, covering the token, the
        // 2-byte char count and the UTF-16 chars; the last four bytes stay zero.
        result = new byte[7 + 2 * text.Length + 4];
        Array.Copy(BitConverter.GetBytes(3 + 2 * text.Length),
                   0,
                   result,
                   0,
                   4);
        result[4] = 0x17;
        Array.Copy(BitConverter.GetBytes((ushort)text.Length),
                   0,
                   result,
                   5,
                   2);
        Array.Copy(Encoding.Unicode.GetBytes(text),
                   0,
                   result,
                   7,
                   text.Length * 2);
        break;
      case System.TypeCode.DateTime:
        result = new byte[17];
        result[0] = 0x09;
        result[4] = 0x1f;
        // The date is stored as whatever double DateConverter.anfe returns for it with false, in
        // the same 0x1f layout as numbers.
        Array.Copy(BitConverter.GetBytes(
          DateConverter.anfe((System.DateTime)value, false)), 0, result, 5, 8);
        break;
      case System.TypeCode.Int16:
        result = new byte[17];
        result[0] = 0x09;
        result[4] = 0x1f;
        Array.Copy(BitConverter.GetBytes((double)(short)value), 0, result, 5, 8);
        break;
      default:
        result = null;
        break;
    }
    return result;
  }

  /// <summary>
  /// Returns an int, double or string for a well-formed record, and null for an empty record, an
  /// unknown token or a length that does not match the token.
  /// </summary>
  internal static object Deserialize(byte[] data, int offset) {
    int length = data.Length;
    int count;
    // An offset of -1 means the record starts with its own length prefix, so that prefix replaces
    // data.Length and the trailing zero padding from Serialize is ignored.
    if (offset == -1) {
      length = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    if (length == 0) {
      return null;
    }
    switch (data[offset]) {
      case 0x1e:
        // A 0x1e record is the token plus a ushort, so it must be exactly 3 bytes; the value is
        // widened to int.
        if (length != 3) {
          return null;
        }
        return (int)BitConverter.ToUInt16(data, offset + 1);
      case 0x1f:
        if (length != 9) {
          return null;
        }
        return BitConverter.ToDouble(data, offset + 1);
      case 0x17:
        count = BitConverter.ToUInt16(data, offset + 1);
        // The length must equal the token plus count plus chars: for "ab", 2*2+3=7, matching
        // Serialize's prefix.
        if (count * 2 + 3 != length) {
          return null;
        }
        return Encoding.Unicode.GetString(data, offset + 3, 2 * count);
      default:
        return null;
    }
  }

  /// <summary>
  /// Applies the same length-against-token checks as Deserialize but decodes nothing.
  /// </summary>
  internal static bool ValidateRecord(
    byte[] data,
    int offset,
    bool rejectStrings) {
    int length = data.Length;
    int count;
    if (offset == -1) {
      length = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    if (length == 0) {
      return false;
    }
    switch (data[offset]) {
      case 0x1e:
        return length == 3;
      case 0x1f:
        return length == 9;
      case 0x17:
        // With rejectStrings set, a string record is invalid even when its length is consistent.
        if (rejectStrings) {
          return false;
        }
        count = BitConverter.ToUInt16(data, offset + 1);
        return count * 2 + 3 == length;
      default:
        return false;
    }
  }

  /// <summary>
  /// Scans tokens from start up to end. Reference tokens copy cell values from targetBook into
  /// link, and all other tokens are only skipped.
  /// </summary>
  internal static void ReadRecords(
    byte[] data,
    int start,
    int end,
    Workbook2 sourceBook,
    Workbook2 targetBook,
    int linkIndex,
    ExternalLink link,
    bool compact) {
    int pos = start;
    int length, refIndex, rowIndex, columnIndex;
    int sheetIndex = 0, row = 0, column = 0;
    int firstRow = 0, lastRow = 0, firstColumn = 0, lastColumn = 0;
    bool found;
    byte token, flags;
    Worksheet2 sheet;
    Row2 rowData;
    EvaluationContext2 cell;
    // A start of -1 means data begins with a 4-byte length, so the scan runs from byte 4 to 4 plus
    // that length and the given end is replaced.
    if (pos == -1) {
      pos = 4;
      end = pos + BitConverter.ToInt32(data, 0);
    }
    while (pos < end) {
      token = data[pos];
      switch (token) {
        case 0x01:
        case 0x02:
          pos += 7;
          break;
        case 0x03:
        case 0x04:
        case 0x05:
        case 0x06:
        case 0x07:
        case 0x08:
        case 0x09:
        case 0x0A:
        case 0x0B:
        case 0x0C:
        case 0x0D:
        case 0x0E:
        case 0x0F:
        case 0x10:
        case 0x11:
        case 0x12:
        case 0x13:
        case 0x14:
        case 0x15:
        case 0x16:
          pos++;
          break;
        case 0x17:
          length = BitConverter.ToUInt16(data, pos + 1);
          // A string token skips its header and UTF-16 chars: 3 chars advance 3*2+3=9 bytes.
          pos += (ushort)(length * 2 + 3);
          break;
        case 0x18:
          // The byte after 0x18 selects its size: 14 before 0x19, 6 before 0x1d, otherwise 1.
          if (data[pos + 1] == 0x19) {
            pos += 14;
          } else if (data[pos + 1] == 0x1d) {
            pos += 6;
          } else {
            pos++;
          }
          break;
        case 0x19:
          flags = data[pos + 1];
          // With flag 0x04 the token carries a ushort count at pos+2 and skips 2*count+6 bytes, so
          // a count of 5 skips 16; any other flag skips 4.
          if (flags == 0x04) {
            pos += 2 * BitConverter.ToUInt16(data, pos + 2) + 6;
          } else {
            pos += 4;
          }
          break;
        case 0x1C:
        case 0x1D:
          pos += 2;
          break;
        case 0x1E:
        case 0x21:
        case 0x41:
        case 0x61:
        case 0x29:
        case 0x49:
        case 0x69:
          pos += 3;
          break;
        case 0x1F:
        case 0x3C:
        case 0x5C:
        case 0x7C:
          pos += 9;
          break;
        case 0x20:
        case 0x40:
        case 0x60:
          pos += 15;
          break;
        case 0x22:
        case 0x42:
        case 0x62:
          pos += 4;
          break;
        case 0x23:
        case 0x43:
        case 0x63:
          pos += 5;
          break;
        case 0x24:
        case 0x44:
        case 0x64:
        case 0x26:
        case 0x27:
        case 0x28:
        case 0x46:
        case 0x47:
        case 0x48:
        case 0x66:
        case 0x67:
        case 0x68:
        case 0x2A:
        case 0x4A:
        case 0x6A:
        case 0x2C:
        case 0x4C:
        case 0x6C:
        case 0x39:
        case 0x59:
        case 0x79:
          pos += 7;
          break;
        case 0x25:
        case 0x45:
        case 0x65:
        case 0x2B:
        case 0x4B:
        case 0x6B:
        case 0x2D:
        case 0x4D:
        case 0x6D:
          pos += 13;
          break;
        case 0x3A:
        case 0x5A:
        case 0x7A:
          found = true;
          // In compact form the sheet index is read straight from the token, with row at pos+5 and
          // a one-byte column at pos+7.
          if (compact) {
            sheetIndex = BitConverter.ToUInt16(data, pos + 1);
            row = BitConverter.ToUInt16(data, pos + 5);
            column = data[pos + 7];
            found = sheetIndex >= 0 && sheetIndex < targetBook.Count;
          } else {
            found = false;
            refIndex = BitConverter.ToUInt16(data, pos + 1);
            // Otherwise the reference index must resolve to linkIndex through sourceBook;
            // references to other links leave found false and only move pos.
            if (sourceBook.ffa().wuw(refIndex) == linkIndex) {
              sheetIndex = sourceBook.ffa().wuv(refIndex);
              if (sheetIndex >= 0 && sheetIndex < targetBook.Count) {
                row = BitConverter.ToInt32(data, pos + 3);
                column = CellRefCodec.ReadColumnIndex(data, pos + 7);
                found = true;
              }
            }
          }
          // Only existing cells are copied; a missing cell leaves the link's sheet entry untouched
          // for that position.
          if (found) {
            sheet = targetBook.few(sheetIndex).ardu();
            cell = sheet.xkk(row, column);
            if (cell != null) {
              link.EnsureSheetEntry(sheetIndex).SetValue(row, column, cell.lnp());
            }
          }
          // The token's size is the same 9 bytes in both forms, whether or not a cell was found.
          pos += 9;
          break;
        case 0x3B:
        case 0x5B:
        case 0x7B:
          found = true;
          if (compact) {
            sheetIndex = BitConverter.ToUInt16(data, pos + 1);
            firstRow = BitConverter.ToUInt16(data, pos + 5);
            lastRow = BitConverter.ToUInt16(data, pos + 7);
            firstColumn = data[pos + 9];
            lastColumn = data[pos + 11];
            found = sheetIndex >= 0 && sheetIndex < targetBook.Count;
          } else {
            found = false;
            refIndex = BitConverter.ToUInt16(data, pos + 1);
            if (sourceBook.ffa().wuw(refIndex) == linkIndex) {
              sheetIndex = sourceBook.ffa().wuv(refIndex);
              if (sheetIndex >= 0 && sheetIndex < targetBook.Count) {
                firstRow = BitConverter.ToInt32(data, pos + 3);
                lastRow = BitConverter.ToInt32(data, pos + 7);
                firstColumn = CellRefCodec.ReadColumnIndex(data, pos + 11);
                lastColumn = CellRefCodec.ReadColumnIndex(data, pos + 13);
                found = true;
              }
            }
          }
          if (found) {
            sheet = targetBook.few(sheetIndex).ardu();
            // Both bounds are inclusive, and rows that xkz does not return are skipped whole.
            for (rowIndex = firstRow; rowIndex <= lastRow; rowIndex++) {
              rowData = sheet.xkz(rowIndex);
              if (rowData == null) {
                continue;
              }
              for (columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++) {
                cell = rowData.arkf(columnIndex);
                if (cell != null) {
                  link.EnsureSheetEntry(sheetIndex).SetValue(rowIndex, columnIndex, cell.lnp());
                }
              }
            }
          }
          // Area tokens take 13 bytes in compact form and 15 otherwise, matching the offsets read
          // above; 0x3D-style tokens share these sizes but copy nothing.
          pos += compact ? 13 : 15;
          break;
        case 0x3D:
        case 0x5D:
        case 0x7D:
          pos += compact ? 13 : 15;
          break;
        // An unlisted token ends the scan at once, keeping any values already stored on the link.
        default:
          return;
      }
    }
  }
}
