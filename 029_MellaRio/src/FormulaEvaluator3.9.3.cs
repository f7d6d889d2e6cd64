/*
 * Turns one parsed formula token node into a value by switching on the first byte of its payload.
 * Literal tokens decode strings, booleans and numbers straight from the payload bytes. Reference
 * and area tokens read their bounds from the payload. Those bounds are absolute, relative to the
 * evaluation context's cell, or reached through the name and sheet tables of Context2.ahgx(). They
 * are then passed to EvaluateReference for one cell or to BuildGridWithFlag for a rectangle.
 * References into another book go to OffsetResolver.awdq instead, and several branches test the
 * parent node's label to return an anchor, 1, or an error value.
 */
using System;
using System.Text;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Branches that read the context's cell, row or column without a null check need a non-null
    /// A_1; only the code-24/25 and code-35 paths supply a default origin of row 0, column 0.
    /// </summary>
    private object EvaluateFormula(SpreadsheetNode A_0, EvaluationContext2 A_1)
    {
        byte[] payload = A_0.Payload();
        // Most token kinds appear under three codes (for example 36, 68 and 100), which the switch
        // treats alike except where the code tests the exact value.
        byte token = payload[0];
        switch (token)
        {
            case 23:
                // Bit 0 of the third byte picks the decoding: set means the rest is UTF-16
                // little-endian text, clear means ArrayWriter.xwb decodes the bytes from offset 3.
                if ((payload[2] & 1) != 0)
                {
                    return Encoding.Unicode.GetString(payload, 3, payload.Length - 3);
                }
                return ArrayWriter.xwb(payload, 3, payload.Length - 3);

            case 24:
            {
                // Second byte 25 means FormulaEvaluator4.wlq resolves the reference relative to
                // the context cell.
                if (payload[1] == 25)
                {
                    int currentRow = 0;
                    int currentColumn = 0;
                    if (A_1 != null)
                    {
                        currentRow = A_1.GetRow();
                        currentColumn = A_1.GetColumn();
                    }
                    // wlq yields the sheet-table index, first row, column and last row; a null
                    // result gives #VALUE. Only one column is read, so the range is always a
                    // single column.
                    int[] bounds = FormulaEvaluator4.wlq(Context2.ahgx(), payload, 0, currentRow, currentColumn);
                    if (bounds == null)
                    {
                        return ErrorValue3.Value;
                    }
                    int sheetIndex = Context2.ahgx().ffa().wuv(bounds[0]);
                    int firstRow = bounds[1];
                    int column = bounds[2];
                    int lastRow = bounds[3];
                    // Bit 3 of byte 5 forces a grid built with the flag set; otherwise
                    // ValueConverter.lhn decides whether only the cell in the formula's own row is
                    // taken.
                    if ((payload[5] & 8) != 0)
                    {
                        return BuildGridWithFlag(A_0, Context2.ahgx().few(sheetIndex), A_1, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, true);
                    }
                    if (ValueConverter.lhn(A_0))
                    {
                        // The context row replaces the range's rows, picking the single cell of
                        // that column on the formula's row.
                        return EvaluateReference(A_0, Context2.ahgx().few(sheetIndex), A_1, (ushort)A_1.GetRow(), column);
                    }
                    return BuildGridWithFlag(A_0, Context2.ahgx().few(sheetIndex), A_1, (ushort)firstRow, (ushort)lastRow, (byte)column, (byte)column, false);
                }
                if (payload[1] == 29)
                {
                    // Second byte 29 carries a four-byte index at offset 2 that selects a value
                    // from the attached fetcher, or gives #VALUE when none is attached.
                    int valueIndex = BitConverter.ToInt32(payload, 2);
                    if (Context2.ahgx().fdz() == null)
                    {
                        return ErrorValue3.Value;
                    }
                    return ((ValueFetcher)Context2.ahgx().fdz()).afes(valueIndex);
                }
                if (payload[1] != 7)
                {
                    return ErrorValue3.Value;
                }
                // Second byte 7 stores a zero-based row at offset 2 and a column at byte 4. The
                // range runs from that row plus one down to the row given by xky on the context
                // cell; for example, stored row 4 starts at row 5.
                int row = BitConverter.ToUInt16(payload, 2) + 1;
                int columnIndex = payload[4] & 255;
                return BuildGridWithFlag(A_0, A_1.GetCell().GetWorksheet(), A_1, row, A_1.GetCell().xky(), columnIndex, columnIndex, false);
            }

            case 28:
                // Byte 1 is an error code, which AddressEncoder.aiut turns into its error value.
                return AddressEncoder.aiut(payload[1]);

            case 29:
                // Any nonzero byte is true.
                return payload[1] != 0;

            case 30:
                // Under a parent whose label equals the CellsColor.b value, the literal is
                // replaced by 1. Otherwise the 16-bit unsigned value at offset 1 becomes a double;
                // on a little-endian host, bytes 0x2C 0x01 give 300.
                if (A_0.Parent() != null && A_0.Parent().Label() == CellsColor.b(string.Empty, 4))
                {
                    return 1d;
                }
                return (double)BitConverter.ToUInt16(payload, 1);

            case 31:
                if (A_0.Parent() != null && A_0.Parent().Label() == CellsColor.b(string.Empty, 4))
                {
                    return 1d;
                }
                // The eight bytes from offset 1 are read as an IEEE double.
                return BitConverter.ToDouble(payload, 1);

            case 32:
            case 64:
            case 96:
                // These tokens carry their value as the first child node; with no children the
                // result is null.
                if (A_0.Children() == null || A_0.Children().Count == 0)
                {
                    return null;
                }
                return A_0.Children()[0];

            case 35:
            case 67:
            case 99:
            {
                // An empty name table yields null before the name index is even read.
                if (Context2.ahgx().fef().Count == 0)
                {
                    return null;
                }
                ushort nameIndex = BitConverter.ToUInt16(payload, 1);
                // Name indexes in the payload are one-based, hence the minus one.
                CellFormulaSource name = Context2.ahgx().fef().zuk(nameIndex - 1);
                int[] bounds;
                // tan resolves the name to bounds around the context cell, or around row 0, column
                // 0 without a context. A null result sends the name through its formula text
                // instead.
                if (A_1 == null)
                {
                    bounds = name.tan(0, 0, false);
                }
                else
                {
                    bounds = name.tan(A_1.GetRow(), A_1.GetColumn(), false);
                }
                if (bounds == null)
                {
                    string text = name.tbe();
                    // With no formula text, or text equal to the CellsColor.b value,
                    // ResolveReference handles the name.
                    if (string.IsNullOrEmpty(text) || text == CellsColor.b(string.Empty, 4))
                    {
                        return ResolveReference(name, A_0, A_1, 0);
                    }
                    try
                    {
                        // Otherwise aoxm parses the name's formula and ahxo evaluates it; any
                        // result other than a CellAnchor is returned as is.
                        object value = ahxo(Context2.ahgx().ffy().aoxm(name, A_1), null);
                        if (!(value is CellAnchor))
                        {
                            return value;
                        }
                        CellAnchor reference = (CellAnchor)value;
                        int refSheet = reference.SheetIndex;
                        int refFirstRow = reference.Range.afra;
                        int refFirstColumn = reference.Range.afrc;
                        int refLastRow = reference.Range.afrb;
                        int refLastColumn = reference.Range.afrd;
                        // An anchor covering exactly one cell collapses to that cell's value.
                        if (refFirstRow == refLastRow && refFirstColumn == refLastColumn)
                        {
                            return EvaluateReference(A_0, Context2.ahgx().few(refSheet), A_1, refFirstRow, refFirstColumn);
                        }
                        // For code 67 with a context where lnf is false, a one-row or one-column
                        // range is intersected with the context cell. A row range takes the
                        // context column and a column range takes the context row; for example,
                        // C5:H5 evaluated from column E yields E5. When the context falls outside,
                        // the whole grid is built.
                        if (token == 67 && A_1 != null && !A_1.lnf())
                        {
                            if (refFirstRow == refLastRow)
                            {
                                if (A_1.GetColumn() <= refLastColumn && A_1.GetColumn() >= refFirstColumn)
                                {
                                    return EvaluateReference(A_0, Context2.ahgx().few(refSheet), A_1, refFirstRow, A_1.GetColumn());
                                }
                            }
                            else if (refFirstColumn == refLastColumn && A_1.GetRow() <= refLastRow && A_1.GetRow() >= refFirstRow)
                            {
                                return EvaluateReference(A_0, Context2.ahgx().few(refSheet), A_1, A_1.GetRow(), refFirstColumn);
                            }
                        }
                        return BuildGridWithFlag(A_0, Context2.ahgx().few(refSheet), A_1, refFirstRow, refLastRow, refFirstColumn, refLastColumn, false);
                    }
                    catch (Exception)
                    {
                        // Evaluation failures become #NAME only under the matched parent label; in
                        // every other case they are rethrown.
                        if (A_0.Parent() != null && A_0.Parent().Label() == CellsColor.b(string.Empty, 4))
                        {
                            return ErrorValue3.Name;
                        }
                        throw;
                    }
                }

                int index = bounds[0];
                int firstRow = bounds[1];
                int firstColumn = bounds[2];
                int lastRow = bounds[3];
                int lastColumn = bounds[4];
                // The first bound indexes the sheet table, which supplies both the book and the
                // sheet.
                int bookIndex = Context2.ahgx().ffa().wuw(index);
                int sheetIndex = Context2.ahgx().ffa().wuv(index);
                // Sheet indexes outside 0 to 65534 give #VALUE.
                if (sheetIndex < 0 || sheetIndex >= 65535)
                {
                    return ErrorValue3.Value;
                }
                // A book other than the current one (ffe) is read through OffsetResolver, as a
                // single cell or as a whole area with the shared cache.
                if (bookIndex != Context2.ahgx().ffe())
                {
                    if (firstRow == lastRow && firstColumn == lastColumn)
                    {
                        return OffsetResolver.awdq(Context2.ahgx(), bookIndex, sheetIndex, firstRow, firstColumn);
                    }
                    return OffsetResolver.awdq(A_0, bookIndex, Context2.ahgx(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cache, (string)null);
                }
                if (firstRow == lastRow && firstColumn == lastColumn)
                {
                    return EvaluateReference(A_0, Context2.ahgx().few(sheetIndex), A_1, firstRow, firstColumn);
                }
                // This is the same one-row or one-column intersection with the context cell as in
                // the anchor path above.
                if (A_1 != null && !A_1.lnf() && token == 67)
                {
                    if (firstRow == lastRow)
                    {
                        if (A_1.GetColumn() <= lastColumn && A_1.GetColumn() >= firstColumn)
                        {
                            return EvaluateReference(A_0, Context2.ahgx().few(sheetIndex), A_1, firstRow, A_1.GetColumn());
                        }
                    }
                    else if (firstColumn == lastColumn && A_1.GetRow() <= lastRow && A_1.GetRow() >= firstRow)
                    {
                        return EvaluateReference(A_0, Context2.ahgx().few(sheetIndex), A_1, (ushort)A_1.GetRow(), firstColumn);
                    }
                }
                return BuildGridWithFlag(A_0, Context2.ahgx().few(sheetIndex), A_1, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            case 36:
            case 68:
            case 100:
            {
                // The row is the 16-bit value at offset 1 and the column is the byte at offset 3,
                // read on the context cell's sheet.
                int row = BitConverter.ToUInt16(payload, 1);
                int column = payload[3];
                if (A_0.Parent() != null)
                {
                    string label = A_0.Parent().Label();
                    if (label != null)
                    {
                        // Under one label the cell comes back unevaluated, as a one-cell
                        // CellAnchor whose sheet index arez supplies; under another label it
                        // becomes 1.
                        if (label == CellsColor.b(string.Empty, 4) || label == CellsColor.b(string.Empty, 4))
                        {
                            CellAnchor reference = default(CellAnchor);
                            reference.Range.afra = row;
                            reference.Range.afrb = row;
                            reference.Range.afrc = column;
                            reference.Range.afrd = column;
                            reference.SheetIndex = A_1.GetCell().GetWorksheet().arez();
                            return reference;
                        }
                        if (label == CellsColor.b(string.Empty, 4) || label == CellsColor.b(string.Empty, 4))
                        {
                            return 1d;
                        }
                    }
                }
                return EvaluateReference(A_0, A_1.GetCell().GetWorksheet(), A_1, row, column);
            }

            case 37:
            case 69:
            case 101:
            {
                // Rows are 16-bit values at offsets 1 and 3 and columns are the bytes at offsets 5
                // and 7; only code 101 sets the grid flag.
                int firstRow = BitConverter.ToUInt16(payload, 1);
                int lastRow = BitConverter.ToUInt16(payload, 3);
                int firstColumn = payload[5];
                int lastColumn = payload[7];
                return BuildGridWithFlag(A_0, A_1.GetCell().GetWorksheet(), A_1, firstRow, lastRow, firstColumn, lastColumn, payload[0] == 101);
            }

            case 42:
            case 43:
            case 60:
            case 61:
            case 74:
            case 75:
            case 92:
            case 93:
            case 106:
            case 107:
            case 124:
            case 125:
                // These codes are not evaluated and each gives #VALUE.
                return ErrorValue3.Value;

            case 44:
            case 76:
            case 108:
            {
                // aied and aiec read the stored row (offset 1) and column (offset 3) and combine
                // them with the context cell's position, with byte 4 passed to both.
                int row = RangeBoundsReader.aied(payload, 1, A_1.GetRow(), payload[4]);
                int column = RangeBoundsReader.aiec(payload, 3, A_1.GetColumn(), payload[4]);
                return EvaluateReference(A_0, A_1.GetCell().GetWorksheet(), A_1, row, column);
            }

            case 45:
            case 77:
            case 109:
            {
                // Each corner combines its stored value with the context position; byte 6 goes
                // with the first corner and byte 8 with the last.
                int firstRow = RangeBoundsReader.aied(payload, 1, A_1.GetRow(), payload[6]);
                int lastRow = RangeBoundsReader.aied(payload, 3, A_1.GetRow(), payload[8]);
                int firstColumn = RangeBoundsReader.aiec(payload, 5, A_1.GetColumn(), payload[6]);
                int lastColumn = RangeBoundsReader.aiec(payload, 7, A_1.GetColumn(), payload[8]);
                return BuildGridWithFlag(A_0, A_1.GetCell().GetWorksheet(), A_1, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            case 57:
            case 89:
            case 105:
            {
                // A sheet-table index sits at offset 1 and a one-based name index at offset 3.
                int index = BitConverter.ToUInt16(payload, 1);
                ushort nameIndex = BitConverter.ToUInt16(payload, 3);
                int bookIndex = Context2.ahgx().ffa().wuw(index);
                int sheetIndex = Context2.ahgx().ffa().wuv(index);
                if (bookIndex != Context2.ahgx().ffe())
                {
                    // A name in another book goes to OffsetResolver with the zero-based name
                    // index.
                    return OffsetResolver.awdq(A_0, Context2.ahgx(), bookIndex, sheetIndex, nameIndex - 1, false, cache);
                }
                if (sheetIndex == -1)
                {
                    return ErrorValue3.Value;
                }
                CellFormulaSource name = Context2.ahgx().fef().zuk(nameIndex - 1);
                int[] bounds = name.tan(0, 0, false);
                if (bounds == null)
                {
                    string text = name.tbe();
                    // Unlike the code-35 branch, a missing or matching formula text here gives
                    // #NAME rather than a ResolveReference result.
                    if (string.IsNullOrEmpty(text) || text == CellsColor.b(string.Empty, 4))
                    {
                        return ErrorValue3.Name;
                    }
                    try
                    {
                        // The name's formula is parsed and evaluated with the current context, and
                        // its result is returned as is.
                        SpreadsheetNode node = Context2.ahgx().ffy().aoxm(name, A_1);
                        return ahxo(node, A_1);
                    }
                    catch (Exception)
                    {
                        if (A_0.Parent() != null && A_0.Parent().Label() == CellsColor.b(string.Empty, 4))
                        {
                            return ErrorValue3.Name;
                        }
                        throw;
                    }
                }
                // The sheet is re-read from the name's bounds, so the name's own sheet takes the
                // place of the one in the payload.
                sheetIndex = Context2.ahgx().ffa().wuv(bounds[0]);
                int firstRow = bounds[1];
                int firstColumn = bounds[2];
                int lastRow = bounds[3];
                int lastColumn = bounds[4];
                if (firstRow == lastRow && firstColumn == lastColumn)
                {
                    return EvaluateReference(A_0, Context2.ahgx().few(sheetIndex), A_1, firstRow, firstColumn);
                }
                return BuildGridWithFlag(A_0, Context2.ahgx().few(sheetIndex), A_1, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            case 58:
            case 90:
            case 122:
            {
                int index = BitConverter.ToUInt16(payload, 1);
                // An index past the end of the sheet table gives #VALUE.
                if (index >= Context2.ahgx().ffa().Count)
                {
                    return ErrorValue3.Value;
                }
                CellRange3 range = Context2.ahgx().ffa().wuu(index);
                // artf is the book, and artg and arth are the first and last sheets of the span.
                int bookIndex = range.artf;
                int sheetIndex = range.artg;
                int row = BitConverter.ToUInt16(payload, 3);
                int column = payload[5];
                if (bookIndex != Context2.ahgx().ffe())
                {
                    return OffsetResolver.awdq(Context2.ahgx(), bookIndex, sheetIndex, row, column);
                }
                // Sheet -1 or a sheet past the end of the workbook gives #VALUE.
                if (sheetIndex == -1 || sheetIndex >= Context2.ahgx().Count)
                {
                    return ErrorValue3.Value;
                }
                // For a span of several sheets under the matched label, the cell is evaluated on
                // each sheet into a one-row array in sheet order. For example, sheets 2 to 4 give
                // three values.
                if (range.artg != range.arth && A_0.Parent() != null && A_0.Parent().Label() == CellsColor.b(string.Empty, 4))
                {
                    object[][] values = new object[1][];
                    values[0] = new object[range.arth - range.artg + 1];
                    for (int sheet = range.artg; sheet <= range.arth; sheet++)
                    {
                        values[0][sheet - range.artg] = EvaluateReference(A_0, Context2.ahgx().few(sheet), A_1, row, column);
                    }
                    return values;
                }
                return EvaluateReference(A_0, Context2.ahgx().few(sheetIndex), A_1, row, column);
            }

            case 59:
            case 91:
            case 123:
            {
                int index = BitConverter.ToUInt16(payload, 1);
                if (index >= Context2.ahgx().ffa().Count)
                {
                    return ErrorValue3.Value;
                }
                CellRange3 range = Context2.ahgx().ffa().wuu(index);
                int bookIndex = range.artf;
                int sheetIndex = range.artg;
                // Rows are 16-bit values at offsets 3 and 5 and columns are the bytes at offsets 7
                // and 9.
                int firstRow = BitConverter.ToUInt16(payload, 3);
                int lastRow = BitConverter.ToUInt16(payload, 5);
                int firstColumn = payload[7];
                int lastColumn = payload[9];
                if (bookIndex != Context2.ahgx().ffe())
                {
                    return OffsetResolver.awdq(A_0, bookIndex, Context2.ahgx(), sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cache, (string)null);
                }
                if (sheetIndex < 0 || sheetIndex >= Context2.ahgx().Count)
                {
                    return ErrorValue3.Value;
                }
                // Across several sheets each sheet gives its own grid, gathered into a one-row
                // array ordered by sheet.
                if (range.artg != range.arth && A_0.Parent() != null && A_0.Parent().Label() == CellsColor.b(string.Empty, 4))
                {
                    object[][] grids = new object[1][];
                    grids[0] = new object[range.arth - range.artg + 1];
                    for (int sheet = range.artg; sheet <= range.arth; sheet++)
                    {
                        grids[0][sheet - range.artg] = BuildGridWithFlag(A_0, Context2.ahgx().few(sheet), A_1, firstRow, lastRow, firstColumn, lastColumn, false);
                    }
                    return grids;
                }
                return BuildGridWithFlag(A_0, Context2.ahgx().few(sheetIndex), A_1, firstRow, lastRow, firstColumn, lastColumn, false);
            }

            default:
                // Unknown token codes evaluate to null.
                return null;
        }
    }
}
