/*
 * Evaluates a group of formula operations against an evaluating cell. ParseReference reads the
 * first payload byte of a reference node to pick a layout, and decodes the node into a four-slot
 * array: two coordinates, a book index and a sheet index. EvaluateToken2 uses that array whenever
 * its optional second argument names a location, and picks what to report through a text key
 * looked up in two tables that are built on first use and cached in LookupTables. ConvertOperand
 * turns a number from 1 to 255 into a one-character string, and EvaluateArgument returns the child
 * argument chosen by a 1-based index. All of them evaluate child nodes through ResolveValue and
 * report most bad input as ErrorValue2.Value, while EvaluateToken2 and EvaluateArgument throw
 * CriteriaException on a wrong argument count.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator7
{
    /// <summary>
    /// Returns null when the first payload byte matches no case or when a name has no resolvable
    /// range. Each group of three byte values is handled identically.
    /// </summary>
    private int[] ParseReference(DocumentNode node, Cell cell)
    {
        int[] result = null;
        // These defaults come from the evaluating cell. The non-extern forms use its sheet index
        // and position, and they stay 0 when cell is null.
        int sheetIndex = 0;
        if (cell != null)
        {
            sheetIndex = cell.Context().Sheet().Index();
        }
        // The book index defaults to the current book, and only the extern forms replace it.
        int bookIndex = Context.Sheets().CurrentBookIndex();
        int row = 0;
        int column = 0;
        if (cell != null)
        {
            row = cell.Row();
            column = cell.Column();
        }
        byte token = node.Payload()[0];
        int externIndex;
        switch (token)
        {
            case 35:
            case 67:
            case 99:
                // The 16-bit value at offset 1 is a 1-based name index, so a stored 1 selects list
                // entry 0.
                int nameIndex = BitConverter.ToUInt16(node.Payload(), 1) - 1;
                CellRecord record = Context.Sheets().Names().GetItem(nameIndex);
                CellRange6 range = record.ResolveRange;
                // A name with no resolved range yields null. The column, row and address branches
                // of EvaluateToken2 turn that null into an empty string.
                if (range == null)
                {
                    return null;
                }
                result = new int[4];
                // This form stores the range's first column in slot 0 and its first row in slot 1.
                // It takes the sheet from the range rather than from the evaluating cell.
                result[0] = range.FirstColumn;
                result[1] = range.FirstRow;
                result[2] = bookIndex;
                result[3] = range.SheetData().Index();
                break;
            case 36:
            case 68:
            case 100:
                result = new int[4];
                // A 32-bit value at offset 1 goes to slot 0 and a 14-bit value read at offset 5
                // goes to slot 1. The sheet is the evaluating cell's.
                result[0] = BitConverter.ToInt32(node.Payload(), 1);
                result[1] = ReferenceCodec.ReadUInt14(node.Payload(), 5);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 37:
            case 69:
            case 101:
                result = new int[4];
                result[0] = BitConverter.ToInt32(node.Payload(), 1);
                // Same as the previous form, except that slot 1 is read at offset 9, four bytes
                // further on.
                result[1] = ReferenceCodec.ReadUInt14(node.Payload(), 9);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 44:
            case 76:
            case 108:
                result = new int[4];
                // These forms are decoded relative to the evaluating cell. Its row and column, and
                // the byte at offset 6, are passed to both decoders along with the stored fields
                // at offsets 1 and 5.
                result[0] = ReferenceCodec.DecodeRow20(node.Payload(), 1, row, node.Payload()[6]);
                result[1] = ReferenceCodec.DecodeColumn(node.Payload(), 5, column, node.Payload()[6]);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 45:
            case 77:
            case 109:
                result = new int[4];
                // Same relative decoding, with the shared byte at offset 10 and the column field
                // at offset 9.
                result[0] = ReferenceCodec.DecodeRow20(node.Payload(), 1, row, node.Payload()[10]);
                result[1] = ReferenceCodec.DecodeColumn(node.Payload(), 9, column, node.Payload()[10]);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 58:
            case 90:
            case 122:
                // The 16-bit index at offset 1 is looked up in the extern sheet list and replaces
                // both the book and the sheet index. Because of this index, the coordinate fields
                // sit two bytes later than in the local form, at offsets 3 and 7.
                externIndex = BitConverter.ToUInt16(node.Payload(), 1);
                bookIndex = Context.Sheets().ExternSheets().GetBookIndex(externIndex);
                sheetIndex = Context.Sheets().ExternSheets().GetSheetIndex(externIndex);
                result = new int[4];
                result[0] = BitConverter.ToInt32(node.Payload(), 3);
                result[1] = ReferenceCodec.ReadUInt14(node.Payload(), 7);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
            case 59:
            case 91:
            case 123:
                externIndex = BitConverter.ToUInt16(node.Payload(), 1);
                bookIndex = Context.Sheets().ExternSheets().GetBookIndex(externIndex);
                sheetIndex = Context.Sheets().ExternSheets().GetSheetIndex(externIndex);
                result = new int[4];
                result[0] = BitConverter.ToInt32(node.Payload(), 3);
                // Extern variant of the second local form, with slot 1 read at offset 11.
                result[1] = ReferenceCodec.ReadUInt14(node.Payload(), 11);
                result[2] = bookIndex;
                result[3] = sheetIndex;
                break;
        }
        return result;
    }

    /// <summary>
    /// Takes one or two children: a text key choosing what to report, and an optional reference
    /// whose location replaces the evaluating cell. An unrecognised key yields an empty string, and
    /// a key that is not text yields an error value.
    /// </summary>
    private object EvaluateToken2(DocumentNode node, Cell cell)
    {
        int stringKey = 7;
        int argumentCount = node.Children().Count;
        if (cell != null)
        {
            Context.Engine.SetActiveCell(cell);
        }
        if (argumentCount != 1 && argumentCount != 2)
        {
            // The message is built from decoded fragments around the sheet name and cell address,
            // so cell is dereferenced here.
            throw new CriteriaException(StatusCode.InvalidArgument, string.Concat(RecordTableEnumerator.DecodeString("UEH", stringKey), cell.Context().Sheet().Name(), RecordTableEnumerator.DecodeString("XE7", stringKey), cell.Address()));
        }
        DocumentNode first = (DocumentNode)node.Children()[0];
        object value = ResolveValue(first, cell);
        if (!(value is string))
        {
            return ErrorValue2.Value;
        }
        string text = (string)value;
        // The upper-cased key is what both lookup tables and the later direct comparison see.
        string infoKey = text.ToUpper();

        // Built once and then cached in LookupTables for later calls, this table maps twelve keys
        // to the info types 0 to 11 that are switched on below.
        if (LookupTables.LookupTable058 == null)
        {
            Dictionary<string, int> infoTypes = new Dictionary<string, int>(12);
            infoTypes.Add(RecordTableEnumerator.DecodeString("FD015", stringKey), 0);
            infoTypes.Add(RecordTableEnumerator.DecodeString("GE92", stringKey), 1);
            infoTypes.Add(RecordTableEnumerator.DecodeString("HE89", stringKey), 2);
            infoTypes.Add(RecordTableEnumerator.DecodeString("IE68", stringKey), 3);
            infoTypes.Add(RecordTableEnumerator.DecodeString("JE93", stringKey), 4);
            infoTypes.Add(RecordTableEnumerator.DecodeString("KE78", stringKey), 5);
            infoTypes.Add(RecordTableEnumerator.DecodeString("LE79", stringKey), 6);
            infoTypes.Add(RecordTableEnumerator.DecodeString("ME90", stringKey), 7);
            infoTypes.Add(RecordTableEnumerator.DecodeString("NE73", stringKey), 8);
            infoTypes.Add(RecordTableEnumerator.DecodeString("OE72", stringKey), 9);
            infoTypes.Add(RecordTableEnumerator.DecodeString("PE75", stringKey), 10);
            infoTypes.Add(RecordTableEnumerator.DecodeString("QE94", stringKey), 11);
            LookupTables.LookupTable058 = infoTypes;
        }
        int infoType;
        if (!LookupTables.LookupTable058.TryGetValue(infoKey, out infoType))
        {
            // A key missing from the table returns an empty string, not an error value.
            return "";
        }

        switch (infoType)
        {
            case 0:
                if (argumentCount == 1)
                {
                    // Positions are 0-based internally, so a cell in column 0 reports 1.
                    return cell.Column() + 1;
                }
                int[] columnReference = ParseReference((DocumentNode)node.Children()[1], cell);
                if (columnReference == null)
                {
                    return "";
                }
                // Uses slot 1 of the parsed reference, plus one.
                return columnReference[1] + 1;
            case 1:
                if (argumentCount == 1)
                {
                    return cell.Row() + 1;
                }
                int[] rowReference = ParseReference((DocumentNode)node.Children()[1], cell);
                if (rowReference == null)
                {
                    return "";
                }
                // Uses slot 0 of the parsed reference, plus one.
                return rowReference[0] + 1;
            case 2:
                // Without a stored file path, nothing is reported.
                string path = Context.FilePath();
                if (path == null || path == "")
                {
                    return "";
                }
                // The path is split at the last backslash, the file part is bracketed and a sheet
                // name is appended. For example, dir\book.xls with sheet S gives dir\[book.xls]S.
                // With no backslash, separator is -1 and the whole path is bracketed.
                int separator = path.LastIndexOf('\\');
                StringBuilder builder = new StringBuilder();
                builder.Append(path.Substring(0, separator + 1));
                builder.Append('[');
                builder.Append(path.Substring(separator + 1));
                builder.Append(']');
                if (node.Children().Count == 1)
                {
                    builder.Append(cell.Context().Sheet().Name());
                    return builder.ToString();
                }
                // The second argument is evaluated as a value. Only a CellAnchor changes the
                // sheet, and anything else falls back to the evaluating cell's sheet.
                object target = ResolveValue((DocumentNode)node.Children()[1], cell);
                if (target is CellAnchor)
                {
                    builder.Append(Context.Sheets().GetSheet(((CellAnchor)target).SheetIndex).Name());
                }
                else
                {
                    builder.Append(cell.Context().Sheet().Name());
                }
                return builder.ToString();
            case 3:
                if (argumentCount == 1)
                {
                    // The address is made of two decoded prefixes placed around the column letters
                    // and the 1-based row, so row 4 is written as 5.
                    string columnPrefix = RecordTableEnumerator.DecodeString("YE32", stringKey);
                    string columnLetters = FormatDetector.ColumnNumberToLetters(cell.Column());
                    string rowPrefix = RecordTableEnumerator.DecodeString("ZE6", stringKey);
                    int rowNumber = cell.Row() + 1;
                    return string.Concat(columnPrefix, columnLetters, rowPrefix, rowNumber.ToString());
                }
                int[] addressReference = ParseReference((DocumentNode)node.Children()[1], cell);
                if (addressReference == null)
                {
                    return "";
                }
                // Here slot 0 is taken as the row and slot 1 as the column.
                int referenceRow = addressReference[0];
                int referenceColumn = addressReference[1];
                string referenceColumnPrefix = RecordTableEnumerator.DecodeString("YE32", stringKey);
                string referenceColumnLetters = FormatDetector.ColumnNumberToLetters(referenceColumn);
                string referenceRowPrefix = RecordTableEnumerator.DecodeString("ZE6", stringKey);
                int referenceRowNumber = referenceRow + 1;
                return string.Concat(referenceColumnPrefix, referenceColumnLetters, referenceRowPrefix, referenceRowNumber.ToString());
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                // targetCell stays null when the reference cannot be parsed or points outside the
                // current book or its sheet range. In that case null is what gets handed to the
                // helper below.
                Cell targetCell = null;
                if (argumentCount != 1)
                {
                    int[] reference = ParseReference((DocumentNode)node.Children()[1], cell);
                    if (reference != null)
                    {
                        int bookIndex = reference[2];
                        int sheetIndex = reference[3];
                        // Only references into the current book with a sheet index from 0 to
                        // Count-1 are resolved.
                        if (bookIndex == Context.Sheets().CurrentBookIndex() && sheetIndex >= 0 && sheetIndex < Context.Sheets().Count)
                        {
                            if (infoKey == RecordTableEnumerator.DecodeString("RE95", stringKey))
                            {
                                // One key is answered directly from the column width in
                                // characters, before the second table is consulted. The width is
                                // rounded half up by adding 0.5 and truncating, so 8.43 becomes 8
                                // and 8.5 becomes 9.
                                return (double)(int)(Context.Sheets().GetSheet(sheetIndex).Context().GetColumnWidthChars(reference[1]) + 0.5);
                            }
                            targetCell = Context.Sheets().GetSheet(sheetIndex).Context().GetCell(reference[0], reference[1]);
                        }
                    }
                }
                else
                {
                    targetCell = cell;
                }

                // This second cached table maps eight keys to the property helpers below. A key
                // found in the first table but absent here returns an error value.
                if (LookupTables.LookupTable059 == null)
                {
                    Dictionary<string, int> properties = new Dictionary<string, int>(8);
                    properties.Add(RecordTableEnumerator.DecodeString("FE4", stringKey), 0);
                    properties.Add(RecordTableEnumerator.DecodeString("GE2", stringKey), 1);
                    properties.Add(RecordTableEnumerator.DecodeString("HE3", stringKey), 2);
                    properties.Add(RecordTableEnumerator.DecodeString("IE0", stringKey), 3);
                    properties.Add(RecordTableEnumerator.DecodeString("JE5", stringKey), 4);
                    properties.Add(RecordTableEnumerator.DecodeString("KE6", stringKey), 5);
                    properties.Add(RecordTableEnumerator.DecodeString("LE7", stringKey), 6);
                    properties.Add(RecordTableEnumerator.DecodeString("ME114", stringKey), 7);
                    LookupTables.LookupTable059 = properties;
                }
                int property;
                if (!LookupTables.LookupTable059.TryGetValue(infoKey, out property))
                {
                    return ErrorValue2.Value;
                }
                switch (property)
                {
                    case 0:
                        return FormulaUtility2.GetReferenceText(targetCell);
                    case 1:
                        return FormulaUtility2.GetFormulaValue(targetCell);
                    case 2:
                        return FormulaUtility2.GetCellTypeText(targetCell);
                    case 3:
                        return FormulaUtility2.HasNonEmptyValue(targetCell);
                    case 4:
                        return FormulaUtility2.FormatCellTypeName(targetCell);
                    case 5:
                        return FormulaUtility2.GetRoundedMetric(targetCell);
                    case 6:
                        return FormulaUtility2.ParseBracketedValue(targetCell);
                    case 7:
                        return FormulaUtility2.ParseReferenceValue(targetCell);
                    default:
                        return ErrorValue2.Value;
                }
            default:
                return "";
        }
    }

    /// <summary>
    /// Turns its first child's value into a one-character string whose character code is that
    /// value. Null, false, unsupported types and codes outside 1 to 255 give an error value, and an
    /// incoming error value is passed through unchanged.
    /// </summary>
    private object ConvertOperand(DocumentNode node, Cell cell)
    {
        DocumentNode argument = (DocumentNode)node.Children()[0];
        object value = ResolveValue(argument, cell);
        if (value == null)
        {
            return ErrorValue2.Value;
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        int code = 0;
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            // True counts as code 1 and skips the range check, while false is rejected.
            if (!(bool)value)
            {
                return ErrorValue2.Value;
            }
            code = 1;
        }
        else
        {
            switch (typeCode)
            {
                case TypeCode.Double:
                    // Doubles are truncated toward zero, so 65.9 gives code 65. A value of 0.5
                    // gives 0, which the range check then rejects.
                    code = (int)ValueConverter.ToDouble(value);
                    break;
                case TypeCode.DateTime:
                    // Dates become their serial number under the document's 1904 setting and are
                    // then truncated.
                    code = (int)FormatDetector.ToSerialDate((DateTime)value, Context.Document().IsDate1904());
                    break;
                case TypeCode.String:
                    string text = (string)value;
                    // Text is parsed only if it passes the numeric pre-check. Even then, a failure
                    // in double.Parse, which uses the current culture, still yields an error
                    // value.
                    if (!SpreadsheetUtilities.IsNumericCandidate(text))
                    {
                        return ErrorValue2.Value;
                    }
                    try
                    {
                        code = (int)double.Parse(text);
                    }
                    catch
                    {
                        return ErrorValue2.Value;
                    }
                    break;
                default:
                    return ErrorValue2.Value;
            }
            // Zero, any negative code and anything from 256 upward are rejected.
            if (code <= 0 || code > 255)
            {
                return ErrorValue2.Value;
            }
        }
        char character = (char)code;
        return character.ToString();
    }

    /// <summary>
    /// Returns the child chosen by using the first child's value as a 1-based index into the
    /// remaining children. It needs 2 to 255 children, or it throws.
    /// </summary>
    private object EvaluateArgument(DocumentNode node, Cell cell)
    {
        int stringKey = 7;
        if (node.Children() == null || node.Children().Count < 2 || node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.InvalidArgument, RecordTableEnumerator.DecodeString("", stringKey) + cell.Context().Sheet().Name() + RecordTableEnumerator.DecodeString("", stringKey) + cell.Address());
        }
        object value = ResolveValue((DocumentNode)node.Children()[0], cell);
        if (value == null)
        {
            return ErrorValue2.Value;
        }
        // Numeric text is converted through ParseNumericText, honouring the 1904 setting, and any
        // value still a string afterwards is rejected.
        value = FormulaHelper.ParseNumericText(value, Context.Document().IsDate1904());
        if (value is ErrorValue2)
        {
            return value;
        }
        if (value is string)
        {
            return ErrorValue2.Value;
        }
        // The index is truncated, so 2.9 selects child 2.
        int index = (int)ValueConverter.ToDouble(value);
        if (index <= 0)
        {
            return ErrorValue2.Value;
        }
        // Child 0 is the index itself, so index 1 picks child 1. With three children, index 2 is
        // the last valid choice and 3 gives an error value. Only the chosen child is resolved, so
        // the other options are never evaluated.
        if (index < node.Children().Count)
        {
            return ResolveValue((DocumentNode)node.Children()[index], cell);
        }
        return ErrorValue2.Value;
    }
}
