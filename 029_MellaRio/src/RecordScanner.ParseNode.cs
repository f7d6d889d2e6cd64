/*
 * Walks a length-bounded token stream in a byte array and adjusts, in place, cell and area
 * references after columns FirstY..LastY are removed within rows FirstX..LastX. Each token's first
 * byte picks how far the offset advances, so the walk depends on every token length being right.
 * References past the removed columns shift left by removedCount. References inside them have
 * their token byte raised to a kind with the same length, so the walk stays aligned.
 * Sheet-qualified references are checked against the sheet before any change, and an unknown token
 * ends the walk.
 */
using System;

internal partial class RecordScanner
{
  /// <summary>
  /// The caller passes offset -1 to walk a whole length-prefixed buffer, or an explicit offset and
  /// end to walk a slice; nothing checks that a token's bytes lie inside data.
  /// </summary>
  internal static void ParseNode(RangeBounds bounds, int removedCount,
    Worksheet2 sheet, bool sameSheet, byte[] data,
    int offset, int end)
  {
    // The first four bytes hold the stream length, so a stored length of 20 gives offset 4 and end
    // 24.
    if (offset == -1)
    {
      offset = 4;
      end = BitConverter.ToInt32(data, 0) + offset;
    }
    while (offset < end)
    {
      byte token = data[offset];
      switch (token)
      {
        case 1:
        case 2:
        case 38:
        case 39:
        case 40:
        case 70:
        case 71:
        case 72:
        case 102:
        case 103:
        case 104:
        case 42:
        case 44:
        case 74:
        case 76:
        case 106:
        case 108:
        case 57:
        case 89:
        case 121:
          // These are fixed 7-byte tokens; 42, 74 and 106 are also what single-cell references
          // become when their column is removed.
          offset += 7;
          break;
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
        case 16:
        case 17:
        case 18:
        case 19:
        case 20:
        case 21:
        case 22:
          // Tokens 3 to 22 carry no payload and take one byte.
          offset++;
          break;
        case 23:
          // A 2-byte count follows the token, then count two-byte units; a count of 5 advances 1 +
          // 2 + 10 = 13 bytes.
          offset += BitConverter.ToUInt16(data, offset + 1) * 2 + 3;
          break;
        case 24:
          // The length depends on the byte after the token: 25 takes 14 bytes, 29 takes 6, and any
          // other value takes just the token byte.
          if (data[offset + 1] == 25)
            offset += 14;
          else if (data[offset + 1] == 29)
            offset += 6;
          else
            offset++;
          break;
        case 25:
        {
          byte attribute = data[offset + 1];
          // Only this attribute carries a variable-length tail: count + 1 two-byte entries, the
          // count being the 2-byte value after it.
          if (attribute == 4)
            offset += BitConverter.ToUInt16(data, offset + 2) * 2 + 6;
          else
            offset += 4;
          break;
        }
        case 28:
        case 29:
          offset += 2;
          break;
        case 30:
        case 33:
        case 65:
        case 97:
        case 41:
        case 73:
        case 105:
          offset += 3;
          break;
        case 31:
        case 60:
        case 92:
        case 124:
          offset += 9;
          break;
        case 32:
        case 64:
        case 96:
        case 61:
        case 93:
        case 125:
          offset += 15;
          break;
        case 34:
        case 66:
        case 98:
          offset += 4;
          break;
        case 35:
        case 67:
        case 99:
          offset += 5;
          break;
        case 43:
        case 75:
        case 107:
        case 45:
        case 77:
        case 109:
          offset += 13;
          break;
        case 36:
        case 68:
        case 100:
        {
          // Single-cell reference with no sheet index: a 4-byte row at +1 and a 14-bit column at
          // +5, adjusted only when sameSheet is set. With rows 0..10, columns 3..4 and
          // removedCount 2, row 5 column 7 becomes column 5, while column 3 is marked removed.
          if (sameSheet)
          {
            int row = BitConverter.ToInt32(data, offset + 1);
            int column = ReferenceCodec.ReadUInt14(data, offset + 5);
            if (row >= bounds.FirstX && row <= bounds.LastX)
            {
              if (column > bounds.LastY)
              {
                column -= removedCount;
                ReferenceCodec.WriteShortOffset(data, offset + 5, column, 0, false, false);
              }
              else if (column >= bounds.FirstY)
              {
                // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which advance the same 7 bytes.
                data[offset] += 6;
              }
            }
          }
          offset += 7;
          break;
        }
        case 37:
        case 69:
        case 101:
        {
          if (sameSheet)
          {
            int firstRow = BitConverter.ToInt32(data, offset + 1);
            int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 9);
            int lastRow = BitConverter.ToInt32(data, offset + 5);
            int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
            bool changed;
            bool removed;
            // Area layout: rows at +1 and +5, columns at +9 and +11. SubtractRange reports whether
            // the area is wholly removed or only needs new bounds.
            RangeBounds result = SubtractRange(bounds, removedCount, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
            if (removed)
            {
              data[offset] += 6;
            }
            else if (changed)
            {
              // Rows are rewritten only when they differ, but both columns are always rewritten
              // once the area changed.
              if (firstRow != result.FirstX)
                ReferenceCodec.WriteInt32Offset(data, offset + 1, result.FirstX, 0, false, false);
              if (lastRow != result.LastX)
                ReferenceCodec.WriteInt32Offset(data, offset + 5, result.LastX, 0, false, false);
              ReferenceCodec.WriteShortOffset(data, offset + 9, result.FirstY, 0, false, false);
              ReferenceCodec.WriteShortOffset(data, offset + 11, result.LastY, 0, false, false);
            }
          }
          offset += 13;
          break;
        }
        case 58:
        case 90:
        case 122:
        {
          int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
          // The reference is only adjusted when the value looked up from its 2-byte sheet index
          // equals sheet.RowCount(); otherwise it is skipped unchanged.
          if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
          {
            int row = BitConverter.ToInt32(data, offset + 3);
            int column = ReferenceCodec.ReadUInt14(data, offset + 7);
            if (row >= bounds.FirstX && row <= bounds.LastX && column >= bounds.FirstY)
            {
              if (column > bounds.LastY)
              {
                column -= removedCount;
                ReferenceCodec.WriteShortOffset(data, offset + 7, column, 0, false, false);
              }
              else
              {
                // Adding 2 turns 58, 90 or 122 into 60, 92 or 124, which are also 9 bytes long.
                data[offset] += 2;
              }
            }
          }
          offset += 9;
          break;
        }
        case 59:
        case 91:
        case 123:
        {
          int sheetIndex = BitConverter.ToUInt16(data, offset + 1);
          if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
          {
            int firstRow = BitConverter.ToInt32(data, offset + 3);
            int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
            int lastRow = BitConverter.ToInt32(data, offset + 7);
            int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 13);
            bool changed;
            bool removed;
            RangeBounds result = SubtractRange(bounds, removedCount, firstRow, firstColumn, lastRow, lastColumn, out changed, out removed);
            if (removed)
            {
              // Adding 2 turns 59, 91 or 123 into 61, 93 or 125, keeping the 15-byte length.
              data[offset] += 2;
            }
            else if (changed)
            {
              if (firstRow != result.FirstX)
                ReferenceCodec.WriteInt32Offset(data, offset + 3, result.FirstX, 0, false, false);
              if (lastRow != result.LastX)
                ReferenceCodec.WriteInt32Offset(data, offset + 7, result.LastX, 0, false, false);
              ReferenceCodec.WriteShortOffset(data, offset + 11, result.FirstY, 0, false, false);
              ReferenceCodec.WriteShortOffset(data, offset + 13, result.LastY, 0, false, false);
            }
          }
          offset += 15;
          break;
        }
        // An unlisted token has no known length, so the walk stops, and any later references are
        // left unchanged.
        default:
          return;
      }
    }
  }
}
