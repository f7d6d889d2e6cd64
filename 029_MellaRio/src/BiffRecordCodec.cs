/*
 * Reads and writes the byte-coded reference tokens inside formula records: it checks a token's
 * length, pulls row and column bounds out of it, turns them into address text, and builds new
 * token buffers for a sheet range. A buffer is either a raw token array or one whose first four
 * bytes hold the token length; passing -1 as the offset selects the prefixed form. ReadCellRecord
 * uses the prefixed form to follow name records recursively, with ResolveSheetRow supplying the
 * text it stores on a CellRangeReference. SplitFormulaParts walks a whole record through
 * ReadReferenceText, while BuildAreaRecord and EncodeSheetReference produce prefixed buffers.
 */
using System;
using System.Text;

using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Qualifier;
using MellaRio.Core.Security;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Interactive;
using MellaRio.Core.Spreadsheet.Autofilters;
using MellaRio.Core.Logic;
using MellaRio.Core.Logic.Cache;
using MellaRio.Core.Application;

/// <summary>
/// Each token family here is three values spaced 32 apart (58, 90, 122 and so on), and every method
/// treats the members of a family alike.
/// </summary>
internal class BiffRecordCodec
{
  /// <summary>
  /// Returns true only when the token at offset belongs to one of two families and the token length
  /// matches that family's expected size; null data gives false.
  /// </summary>
  internal static bool IsReferenceRecord(byte[] data, int offset)
  {
    if (data == null)
      return false;
    int length = data.Length;
    // An offset of -1 means the buffer carries a 4-byte length prefix, so the length comes from
    // that prefix and the token sits at index 4; otherwise the whole array length is used.
    if (offset == -1)
    {
      length = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    byte token = data[offset];
    switch (token)
    {
      case 58:
      case 90:
      case 122:
        return length == 7;
      case 59:
      case 91:
      case 123:
        return length == 15;
      default:
        return false;
    }
  }


  /// <summary>
  /// Returns five ints: the 16-bit value after the token, first row, first column, last row and
  /// last column. It returns null on a wrong token, wrong length, null data or arrays of two bytes
  /// or less.
  /// </summary>
  internal static int[] ParseRangeRecord(
    WorkbookContext context,
    byte[] data,
    int offset,
    bool relative,
    int baseRow,
    int baseColumn)
  {
    if (data == null)
      return null;
    if (data.Length <= 2)
      return null;
    int length = data.Length;
    if (offset == -1)
    {
      length = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    byte token = data[offset];
    // Token 24 is accepted only when followed by byte 25 and the length is exactly 14; decoding is
    // then handed to FormulaCodec.ReadRefs.
    if (token == 24)
    {
      if (data[offset + 1] != 25)
        return null;
      if (length != 14)
        return null;
      return FormulaCodec.ReadRefs(context, data, offset, baseRow, baseColumn);
    }
    switch (token)
    {
      case 58:
      case 90:
      case 122:
        {
          if (length != 9)
            return null;
          int[] result = new int[5];
          result[0] = BitConverter.ToUInt16(data, offset + 1);
          // In relative mode, row and column are decoded against baseRow and baseColumn, with the
          // byte at offset + 8 passed as an extra argument to both decoders; otherwise they are
          // read as absolute values.
          if (relative)
          {
            result[1] = ReferenceCodec.DecodeRow20(data, offset + 3, baseRow, data[offset + 8]);
            result[2] = ReferenceCodec.DecodeColumn14(data, offset + 7, baseColumn, data[offset + 8]);
          }
          else
          {
            result[1] = BitConverter.ToInt32(data, offset + 3);
            result[2] = ReferenceCodec.ReadUInt14(data, offset + 7);
          }
          // A single-cell token yields a one-cell range, so the last row and column copy the first
          // ones.
          result[3] = result[1];
          result[4] = result[2];
          return result;
        }
      case 59:
      case 91:
      case 123:
        {
          if (length != 15)
            return null;
          int[] result = new int[5];
          result[0] = BitConverter.ToUInt16(data, offset + 1);
          result[1] = BitConverter.ToInt32(data, offset + 3);
          // The area layout stores both rows before both columns, so result index 3 is filled
          // before index 2.
          result[3] = BitConverter.ToInt32(data, offset + 7);
          result[2] = ReferenceCodec.ReadUInt14(data, offset + 11);
          result[4] = ReferenceCodec.ReadUInt14(data, offset + 13);
          return result;
        }
      default:
        return null;
    }
  }


  /// <summary>
  /// Returns a pair of strings: an address at index 0 and a sheet name at index 1. The sheet index
  /// comes from context.rgr().kmb(index) and the row from kma(index).
  /// </summary>
  internal static string[] ResolveSheetRow(WorkbookContext context, int index, out int sheetIndex)
  {
    sheetIndex = context.rgr().kmb(index);
    int row = context.rgr().kma(index);
    string[] names = new string[2];
    // When the sheet index differs from context.rgu(), both strings come from the Hyperlink3
    // entry; otherwise index 0 stays null and index 1 comes from the context's own table.
    if (sheetIndex != context.rgu())
    {
      Hyperlink3 link = context.rgg().ahio(sheetIndex);
      names[0] = link.FormatAddress(context.rgl());
      // A missing sub-address array or an out-of-range row falls back to a fixed string instead of
      // throwing.
      if (link.SubAddresses() == null || row < 0 || row >= link.SubAddresses().Length)
      {
        names[1] = RecordTableEnumerator.b("", 3);
        return names;
      }
      names[1] = link.SubAddresses()[row];
      return names;
    }
    // Rows outside 0 to Count-1 get the same fallback string as the linked branch.
    if (row < 0 || row >= context.Count)
    {
      names[1] = RecordTableEnumerator.b("", 3);
      return names;
    }
    names[1] = context.rgm(row).jvp();
    return names;
  }


  /// <summary>
  /// Fills reference from the token at offset and returns whether it resolved; wrong lengths,
  /// unknown tokens, null data and arrays of two bytes or less all give false.
  /// </summary>
  internal static bool ReadCellRecord(WorkbookContext context, CellRangeReference reference, byte[] data, int offset)
  {
    if (data == null)
      return false;
    if (data.Length <= 2)
      return false;
    int length = data.Length;
    if (offset == -1)
    {
      length = BitConverter.ToInt32(data, 0);
      offset = 4;
    }
    string[] names = null;
    int sheetIndex;
    byte token = data[offset];
    switch (token)
    {
      case 35:
      case 67:
      case 99:
        {
          // The 16-bit value is treated as one-based: value 1 fetches entry 0 from context.rft(),
          // and that entry's prefixed data is decoded by a recursive call.
          if (length != 5)
            return false;
          CellRecord nameRecord = context.rft().ouq(BitConverter.ToUInt16(data, offset + 1) - 1);
          return ReadCellRecord(context, reference, nameRecord.Data(), -1);
        }
      case 57:
      case 89:
      case 121:
        {
          if (length != 7)
            return false;
          names = ResolveSheetRow(context, BitConverter.ToUInt16(data, offset + 1), out sheetIndex);
          reference.text = names[0];
          reference.sheetName = names[1];
          // When the resolved sheet name equals this fixed string, the name is not followed and
          // false is returned.
          if (names[1] == RecordTableEnumerator.b("", 19))
            return false;
          int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
          // Only names belonging to the sheet equal to context.rgu() are followed; any other sheet
          // gives false.
          if (sheetIndex != context.rgu())
            return false;
          CellRecord externalName = context.rft().ouq(nameIndex);
          return ReadCellRecord(context, reference, externalName.Data(), -1);
        }
      case 58:
      case 90:
      case 122:
        {
          if (length != 9)
            return false;
          names = ResolveSheetRow(context, BitConverter.ToUInt16(data, offset + 1), out sheetIndex);
          reference.text = names[0];
          reference.sheetName = names[1];
          reference.firstRow = BitConverter.ToInt32(data, offset + 3);
          reference.firstColumn = ReferenceCodec.ReadUInt14(data, offset + 7);
          reference.lastRow = reference.firstRow;
          reference.lastColumn = reference.firstColumn;
          // The flags come from the top two bits of the byte at offset + 8, the upper byte of the
          // 14-bit column value. A clear bit sets the flag to true, and each value is copied to
          // its paired field.
          reference.isColumnRange = (data[offset + 8] & 128) == 0;
          reference.isRowRange = reference.isColumnRange;
          reference.isCopy = (data[offset + 8] & 64) == 0;
          reference.isSingleCell = reference.isCopy;
          return names[1] == RecordTableEnumerator.b("", 19);
        }
      case 59:
      case 91:
      case 123:
        {
          if (length != 15)
            return false;
          names = ResolveSheetRow(context, BitConverter.ToUInt16(data, offset + 1), out sheetIndex);
          reference.text = names[0];
          reference.sheetName = names[1];
          reference.firstRow = BitConverter.ToInt32(data, offset + 3);
          reference.lastRow = BitConverter.ToInt32(data, offset + 7);
          reference.firstColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
          reference.lastColumn = ReferenceCodec.ReadUInt14(data, offset + 13);
          // Area tokens carry separate flag bits in the upper byte of each column value: offset +
          // 12 for the first column and offset + 14 for the last.
          reference.isRowRange = (data[offset + 12] & 128) == 0;
          reference.isSingleCell = (data[offset + 12] & 64) == 0;
          reference.isColumnRange = (data[offset + 14] & 128) == 0;
          reference.isCopy = (data[offset + 14] & 64) == 0;
          return names[1] == RecordTableEnumerator.b("", 19);
        }
      default:
        return false;
    }
  }


  /// <summary>
  /// Converts one reference token into bounds, with rows in the X fields and columns in the Y
  /// fields. success reports whether the token was recognised.
  /// </summary>
  internal static RangeBounds ReadAreaRecord(
    WorkbookContext context,
    byte[] data,
    int offset,
    int limit,
    int end,
    out bool success)
  {
    RangeBounds bounds = new RangeBounds();
    // Only the token at offset is read; the limit and end arguments do not affect the result.
    byte token = data[offset];
    switch (token)
    {
      case 36:
      case 68:
      case 100:
        bounds.LastX = bounds.FirstX = BitConverter.ToInt32(data, offset + 1);
        bounds.LastY = bounds.FirstY = ReferenceCodec.ReadUInt14(data, offset + 5);
        success = true;
        break;
      case 37:
      case 69:
      case 101:
        bounds.FirstX = BitConverter.ToInt32(data, offset + 1);
        bounds.LastX = BitConverter.ToInt32(data, offset + 5);
        bounds.FirstY = ReferenceCodec.ReadUInt14(data, offset + 9);
        bounds.LastY = ReferenceCodec.ReadUInt14(data, offset + 11);
        success = true;
        break;
      // These families have a 16-bit value right after the token, so their row and column fields
      // start two bytes later than in the 36 and 37 families.
      case 58:
      case 90:
      case 122:
        bounds.LastX = bounds.FirstX = BitConverter.ToInt32(data, offset + 3);
        bounds.LastY = bounds.FirstY = ReferenceCodec.ReadUInt14(data, offset + 7);
        success = true;
        break;
      case 59:
      case 91:
      case 123:
        bounds.FirstX = BitConverter.ToInt32(data, offset + 3);
        bounds.LastX = BitConverter.ToInt32(data, offset + 7);
        bounds.FirstY = ReferenceCodec.ReadUInt14(data, offset + 11);
        bounds.LastY = ReferenceCodec.ReadUInt14(data, offset + 13);
        success = true;
        break;
      // An unknown token returns a freshly constructed RangeBounds with success set to false.
      default:
        success = false;
        break;
    }
    return bounds;
  }


  /// <summary>
  /// Formats a single-cell or area token as address text and moves offset past it, by 9 or 15
  /// bytes. For any other token, offset is unchanged and the result is null.
  /// </summary>
  internal static string ReadReferenceText(byte[] data, ref int offset, out bool isRowRange, out bool isColumnRange)
  {
    string text = null;
    isRowRange = false;
    isColumnRange = false;
    byte token = data[offset];
    switch (token)
    {
      case 58:
      case 90:
      case 122:
        {
          int row = BitConverter.ToInt32(data, offset + 3);
          int column = ReferenceCodec.ReadUInt14(data, offset + 7);
          text = FormatDetector.FormatCellAddress(row, column);
          offset += 9;
          return text;
        }
      case 59:
      case 91:
      case 123:
        {
          int firstRow = BitConverter.ToInt32(data, offset + 3);
          int lastRow = BitConverter.ToInt32(data, offset + 7);
          int firstColumn = ReferenceCodec.ReadUInt14(data, offset + 11);
          int lastColumn = ReferenceCodec.ReadUInt14(data, offset + 13);
          // An area covering columns 0 to 16383 is written as a row range with one-based rows. For
          // example, rows 4 to 9 become the separator, 5, the separator, and 10.
          if (firstColumn == 0 && lastColumn == 16383)
          {
            text = RecordTableEnumerator.b("", 0) + (firstRow + 1) + RecordTableEnumerator.b("", 0) + (lastRow + 1);
            isRowRange = true;
          }
          else if (firstRow == 0 && lastRow == 1048575)
          {
            text = RecordTableEnumerator.b("", 0) + FormatDetector.ColumnNumberToLetters(firstColumn) + RecordTableEnumerator.b("", 0) + FormatDetector.ColumnNumberToLetters(lastColumn);
            isColumnRange = true;
          }
          else
          {
            // Any other area is written as two cell addresses joined by the separator string.
            string first = FormatDetector.FormatCellAddress(firstRow, firstColumn);
            string last = FormatDetector.FormatCellAddress(lastRow, lastColumn);
            text = first + RecordTableEnumerator.b("", 0) + last;
          }
          offset += 15;
          return text;
        }
      default:
        return text;
    }
  }


  /// <summary>
  /// Walks the prefixed token buffer of a record and collects reference text into comma-separated
  /// lists, returning null for any list left empty or for null data.
  /// </summary>
  internal static void SplitFormulaParts(CellRecord record, bool mergeAll, out string rowRanges, out string columnRanges)
  {
    rowRanges = null;
    columnRanges = null;
    byte[] data = record.Data();
    if (data == null)
      return;
    StringBuilder rows = new StringBuilder();
    StringBuilder columns = new StringBuilder();
    // Scanning starts after the 4-byte prefix and stops once index reaches the value stored in
    // that prefix.
    int index = 4;
    int end = BitConverter.ToInt32(data, 0);
    bool isRowRange = false;
    bool isColumnRange = false;
    while (index < end)
    {
      byte token = data[index];
      switch (token)
      {
        // Tokens that are not references are skipped by fixed widths: one byte for 16 and unknown
        // tokens, three for 41, and fifteen for the 61 family.
        case 16:
          index++;
          break;
        case 41:
          index += 3;
          break;
        case 58:
        case 59:
        case 90:
        case 91:
        case 122:
        case 123:
          {
            string text = ReadReferenceText(data, ref index, out isRowRange, out isColumnRange);
            StringBuilder target = rows;
            bool append = true;
            // With mergeAll, every reference goes into rowRanges; otherwise column ranges go to
            // columnRanges, row ranges to rowRanges, and all other references are dropped.
            if (!mergeAll)
            {
              if (isColumnRange)
                target = columns;
              else if (!isRowRange)
                append = false;
            }
            if (append)
            {
              // A comma is written only between entries, so a list never starts with one.
              if (target.Length > 0)
                target.Append(',');
              target.Append(text);
            }
            break;
          }
        case 61:
        case 93:
        case 125:
          index += 15;
          break;
        default:
          index++;
          break;
      }
    }
    rowRanges = rows.Length == 0 ? null : rows.ToString();
    columnRanges = columns.Length == 0 ? null : columns.ToString();
  }


  /// <summary>
  /// Builds a prefixed buffer: a 4-byte length, the token at index 4, a 16-bit reference at 5 to 6,
  /// then row and column values, and four trailing zero bytes.
  /// </summary>
  internal static byte[] BuildAreaRecord(WorkbookContext context, int sheetIndex, RangeBounds bounds)
  {
    byte[] record = null;
    // The 16-bit value is obtained from the current sheet (context.rgu()) and the target
    // sheetIndex, and is truncated to ushort when copied in.
    int reference = context.rgr().kly(context.rgu(), sheetIndex);
    // Equal first and last row and column give a single-cell token of 9 bytes in a 17-byte buffer;
    // anything else gives a 15-byte area token in 23 bytes.
    if (bounds.FirstX == bounds.LastX && bounds.FirstY == bounds.LastY)
    {
      record = new byte[17];
      record[0] = 9;
      record[4] = 58;
      ReferenceCodec.WriteInt32Offset(record, 7, bounds.FirstX, 0, true, false);
      ReferenceCodec.WriteShortOffsetAlt(record, 11, bounds.FirstY, 0, true, false);
    }
    else
    {
      record = new byte[23];
      record[0] = 15;
      record[4] = 59;
      ReferenceCodec.WriteInt32Offset(record, 7, bounds.FirstX, 0, true, false);
      ReferenceCodec.WriteInt32Offset(record, 11, bounds.LastX, 0, true, false);
      ReferenceCodec.WriteShortOffsetAlt(record, 15, bounds.FirstY, 0, true, false);
      ReferenceCodec.WriteShortOffsetAlt(record, 17, bounds.LastY, 0, true, false);
    }
    Array.Copy((Array) BitConverter.GetBytes((ushort) reference), 0, (Array) record, 5, 2);
    return record;
  }

  /// <summary>
  /// Comma-free text is encoded as a single formula and text with commas as a range list. A failed
  /// encode or null tokens give null.
  /// </summary>
  internal static byte[] EncodeSheetReference(WorkbookContext context, int sheetIndex, string formula)
  {
    byte[] tokens = null;
    bool flag = false;
    if (formula.IndexOf(',') == -1)
      tokens = FormulaTokenEncoder.BuildFormulaTokens(context, sheetIndex, formula, true, true, true, out flag);
    else
      tokens = FormulaTokenEncoder.BuildRangeTokens(context, sheetIndex, formula, false, true, out flag);
    if (!flag)
      return null;
    if (tokens == null)
      return tokens;
    // Eight extra bytes hold the 4-byte length prefix and four trailing zero bytes, so 9 tokens
    // give a 17-byte buffer, the same size as BuildAreaRecord's single-cell output.
    byte[] numArray = new byte[tokens.Length + 8];
    Array.Copy((Array) BitConverter.GetBytes(tokens.Length), 0, (Array) numArray, 0, 4);
    Array.Copy((Array) tokens, 0, (Array) numArray, 4, tokens.Length);
    return numArray;
  }
}
