/*
 * Walks a length-bounded stream of one-byte tokens in place, using a fixed or embedded size for
 * each token to find the next one. While walking, it rewrites row references that lie after a
 * removed range so they move up by the shift. References that fall inside the range are instead
 * switched to another token code of the same length. Single-cell and area references in the stream
 * itself are touched only when adjustLocal is set. References that name a sheet are touched only
 * when that sheet resolves to the context's active sheet. Area references are trimmed through
 * ClipRegion, and the changes are written back into data.
 */
using System;

internal partial class RecordParser2 {
  /// <summary>
  /// Mutates data in place; offset and end bound the walk, and an offset of -1 means the block
  /// starts with its own length prefix.
  /// </summary>
  internal static void ParseBlock(CellRange5 removed, int shift, WorkbookContext context, bool adjustLocal, byte[] data, int offset, int end) {
    // A zero shift moves nothing, so the walk is skipped entirely.
    if(shift == 0){
      return;
    }
    // The first four bytes hold the payload length, so for a length of 20 the walk covers bytes 4
    // through 23.
    if(offset == -1){
      offset = 4;
      end = BitConverter.ToInt32(data, 0) + offset;
    }
    int sheetRef = 0;
    while(offset < end){
      byte token = data[offset];
      switch(token){
        case 1:
        case 2:
          offset += 7;
          break;
        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
        case 11: case 12: case 13: case 14: case 15: case 16: case 17:
        case 18: case 19: case 20: case 21: case 22:
          offset++;
          break;
        // The size is a token byte, a two-byte count and two bytes per counted unit, so a count of
        // 5 spans 13 bytes.
        case 23: {
          int length = BitConverter.ToUInt16(data, offset + 1);
          offset += length * 2 + 3;
          break;
        }
        // The second byte picks the size: 25 spans 14 bytes, 29 spans 6, and any other value
        // advances one byte.
        case 24:
          if(data[offset + 1] == 25){
            offset += 14;
          } else if(data[offset + 1] == 29){
            offset += 6;
          } else{
            offset++;
          }
          break;
        // With attr 4 the size is four header bytes plus (count + 1) two-byte entries, so a count
        // of 3 spans 12 bytes; other attrs span 4.
        case 25: {
          byte attr = data[offset + 1];
          if(attr == 4){
            ushort count = BitConverter.ToUInt16(data, offset + 2);
            offset += (count + 1) * 2 + 4;
          } else{
            offset += 4;
          }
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
          offset += 3;
          break;
        case 31:
          offset += 9;
          break;
        case 32:
        case 64:
        case 96:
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
        case 36:
        case 68:
        case 100: {
          if(adjustLocal){
            int row = BitConverter.ToInt32(data, offset + 1);
            int col = CellRefCodec.ReadColumnIndex(data, offset + 5);
            // Only references inside the removed column span are affected; the row sits at offset
            // + 1 and the column at offset + 5.
            if(col >= removed.firstColumn && col <= removed.endColumn){
              // Example: with removed.firstRow 10, removed.lastColumn 12 and shift 3, row 20
              // becomes 17, row 11 is handled by the branch below, and row 5 is left alone.
              if(row > removed.lastColumn){
                row -= shift;
                CellRefCodec.WriteRowReference(data, offset + 1, row, 0, false, false);
              } else if(row >= removed.firstRow){
                // Adding 6 turns 36/68/100 into 42/74/106, which the switch also skips as 7 bytes,
                // so later walks stay aligned.
                data[offset] = (byte)(data[offset] + 6);
              }
            }
          }
          offset += 7;
          break;
        }
        case 37:
        case 69:
        case 101: {
          if(adjustLocal){
            int firstRow = BitConverter.ToInt32(data, offset + 1);
            int firstCol = CellRefCodec.ReadColumnIndex(data, offset + 9);
            int lastRow = BitConverter.ToInt32(data, offset + 5);
            int lastCol = CellRefCodec.ReadColumnIndex(data, offset + 11);
            bool clipped, invalid;
            CellRange5 clip = ClipRegion(removed, shift, firstRow, firstCol, lastRow, lastCol, out clipped, out invalid);
            // Adding 6 maps 37/69/101 to 43/75/107, which keep the same 13-byte length.
            if(invalid){
              data[offset] = (byte)(data[offset] + 6);
            } else if(clipped){
              // Row fields (at +1 and +5) are rewritten only when they changed, but both column
              // fields are rewritten whenever the area was clipped.
              if(clip.firstRow != firstRow){
                CellRefCodec.WriteRowReference(data, offset + 1, clip.firstRow, 0, false, false);
              }
              if(clip.lastColumn != lastRow){
                CellRefCodec.WriteRowReference(data, offset + 5, clip.lastColumn, 0, false, false);
              }
              CellRefCodec.WriteColumnReference(data, offset + 9, clip.firstColumn, 0, false, false);
              CellRefCodec.WriteColumnReference(data, offset + 11, clip.endColumn, 0, false, false);
            }
          }
          offset += 13;
          break;
        }
        case 38:
        case 39:
        case 40:
        case 70:
        case 71:
        case 72:
        case 102:
        case 103:
        case 104:
          offset += 7;
          break;
        case 41:
        case 73:
        case 105:
          offset += 3;
          break;
        case 42:
        case 44:
        case 74:
        case 76:
        case 106:
        case 108:
          offset += 7;
          break;
        case 43:
        case 75:
        case 107:
          offset += 13;
          break;
        case 45:
        case 77:
        case 109:
          offset += 13;
          break;
        case 57:
        case 89:
        case 121:
          offset += 7;
          break;
        case 58:
        case 90:
        case 122: {
          // The two-byte sheet reference is looked up in the workbook's extern sheets, and the
          // reference is adjusted only when it maps to the active sheet index.
          sheetRef = BitConverter.ToUInt16(data, offset + 1);
          if(context.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == context.GetActiveSheetIndex()){
            int row = BitConverter.ToInt32(data, offset + 3);
            int col = CellRefCodec.ReadColumnIndex(data, offset + 7);
            if(col >= removed.firstColumn && col <= removed.endColumn){
              if(row > removed.lastColumn){
                row -= shift;
                CellRefCodec.WriteRowReference(data, offset + 3, row, 0, false, false);
              } else if(row >= removed.firstRow){
                // Adding 2 maps 58/90/122 to 60/92/124, which the switch also skips as 9 bytes.
                data[offset] = (byte)(data[offset] + 2);
              }
            }
          }
          offset += 9;
          break;
        }
        case 59:
        case 91:
        case 123: {
          sheetRef = BitConverter.ToUInt16(data, offset + 1);
          if(context.GetWorkbook().GetExternSheets().GetSheetIndex(sheetRef) == context.GetActiveSheetIndex()){
            int firstRow = BitConverter.ToInt32(data, offset + 3);
            int firstCol = CellRefCodec.ReadColumnIndex(data, offset + 11);
            int lastRow = BitConverter.ToInt32(data, offset + 7);
            int lastCol = CellRefCodec.ReadColumnIndex(data, offset + 13);
            bool clipped, invalid;
            // This is laid out like the local area case but shifted two bytes by the sheet
            // reference: rows at +3 and +7, columns at +11 and +13.
            CellRange5 clip = ClipRegion(removed, shift, firstRow, firstCol, lastRow, lastCol, out clipped, out invalid);
            if(invalid){
              // Adding 2 maps 59/91/123 to 61/93/125, which keep the same 15-byte length.
              data[offset] = (byte)(data[offset] + 2);
            } else if(clipped){
              if(clip.firstRow != firstRow){
                CellRefCodec.WriteRowReference(data, offset + 3, clip.firstRow, 0, false, false);
              }
              if(clip.lastColumn != lastRow){
                CellRefCodec.WriteRowReference(data, offset + 7, clip.lastColumn, 0, false, false);
              }
              CellRefCodec.WriteColumnReference(data, offset + 11, clip.firstColumn, 0, false, false);
              CellRefCodec.WriteColumnReference(data, offset + 13, clip.endColumn, 0, false, false);
            }
          }
          offset += 15;
          break;
        }
        case 60:
        case 92:
        case 124:
          offset += 9;
          break;
        case 61:
        case 93:
        case 125:
          offset += 15;
          break;
        // An unlisted token has no known size, so the walk stops here and leaves the rest of the
        // block unchanged.
        default:
          return;
      }
    }
  }
}
