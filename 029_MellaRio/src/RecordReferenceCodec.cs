/*
 * Reads and writes fixed-size reference tokens inside formula byte arrays. When a method gets
 * offset -1, it takes a 16-bit length from bytes 0–1 and reads the token from byte 2; otherwise
 * the whole array length counts as the token length. Single-cell tokens (first byte 0x3a, 0x5a or
 * 0x7a) are 7 bytes: a 16-bit reference index, a 16-bit row, a column byte and a flag byte. Area
 * tokens (0x3b, 0x5b or 0x7b) are 11 bytes: the index, two rows, then two column/flag pairs.
 * TryReadCellRecord follows name tokens through context records and uses ResolveSheetReference to
 * turn the index into book and sheet text, while the Encode methods build length-prefixed arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class RecordReferenceCodec
{
    // Methods
    internal static bool CheckRecordLength(byte[] data, int offset)
    {
        if (data == null)
        {
            return false;
        }
        int length = data.Length;
        // Offset -1 means the data carries its own prefix: bytes 07 00 3a … give length 7, with
        // the kind byte at index 2.
        if (offset == -1)
        {
            length = BitConverter.ToUInt16(data, 0);
            offset = 2;
        }
        switch (data[offset])
        {
            case 0x3a:
            case 0x5a:
            case 0x7a:
                return length == 7;

            case 0x3b:
            case 0x5b:
            case 0x7b:
                return length == 11;
        }
        return false;
    }

    /// <summary>
    /// Returns five ints (reference index, first row, first column, last row, last column), or null
    /// for short data, a wrong length or an unknown kind.
    /// </summary>
    internal static int[] ReadRangeRecord(WorkbookContext context, byte[] data, int offset, bool relative, int baseRow, int baseColumn)
    {
        // Arrays of two bytes or fewer are rejected before any prefix is read.
        if ((data == null) || (data.Length <= 2))
        {
            return null;
        }
        int length = data.Length;
        if (offset == -1)
        {
            length = BitConverter.ToUInt16(data, 0);
            offset = 2;
        }
        switch (data[offset])
        {
            case 0x3a:
            case 0x5a:
            case 0x7a:
                {
                    if (length != 7)
                    {
                        return null;
                    }
                    int[] numArray = new int[5];
                    numArray[0] = BitConverter.ToUInt16(data, offset + 1);
                    if (relative)
                    {
                        // In relative mode, the helpers resolve row and column against baseRow and
                        // baseColumn, each given the flag byte at +6 that follows the column.
                        numArray[1] = ExternalReferenceFormatter.ReadRelativeInt16(data, offset + 3, baseRow, data[offset + 6]);
                        numArray[2] = ExternalReferenceFormatter.ReadRelativeByte(data, offset + 5, baseColumn, data[offset + 6]);
                    }
                    else
                    {
                        numArray[1] = BitConverter.ToUInt16(data, offset + 3);
                        numArray[2] = data[offset + 5];
                    }
                    // A single cell is returned as a 1x1 area, with its last row and column equal
                    // to its first, so callers can treat both kinds alike.
                    numArray[3] = numArray[1];
                    numArray[4] = numArray[2];
                    return numArray;
                }
            case 0x3b:
            case 0x5b:
            case 0x7b:
                {
                    if (length != 11)
                    {
                        return null;
                    }
                    int[] numArray2 = new int[5];
                    numArray2[0] = BitConverter.ToUInt16(data, offset + 1);
                    if (relative)
                    {
                        // Rows sit at +3 and +5 and columns at +7 and +9. The flag byte at +8 goes
                        // with the first corner and the one at +10 with the last.
                        numArray2[1] = ExternalReferenceFormatter.ReadRelativeInt16(data, offset + 3, baseRow, data[offset + 8]);
                        numArray2[2] = ExternalReferenceFormatter.ReadRelativeByte(data, offset + 7, baseColumn, data[offset + 8]);
                        numArray2[3] = ExternalReferenceFormatter.ReadRelativeInt16(data, offset + 5, baseRow, data[offset + 10]);
                        numArray2[4] = ExternalReferenceFormatter.ReadRelativeByte(data, offset + 9, baseColumn, data[offset + 10]);
                        return numArray2;
                    }
                    numArray2[1] = BitConverter.ToUInt16(data, offset + 3);
                    numArray2[3] = BitConverter.ToUInt16(data, offset + 5);
                    numArray2[2] = data[offset + 7];
                    numArray2[4] = data[offset + 9];
                    return numArray2;
                }
        }
        return null;
    }

    /// <summary>
    /// Returns a two-element array (book text, sheet name) and, through bookIndex, the book index
    /// that context.rgr().kmb gives for referenceIndex. The sheet index comes from kma.
    /// </summary>
    internal static string[] ResolveSheetReference(WorkbookContext context, int referenceIndex, out int bookIndex)
    {
        bookIndex = context.rgr().kmb(referenceIndex);
        int index = context.rgr().kma(referenceIndex);
        string[] strArray = new string[2];
        // When the book index equals context.rgu(), element 0 stays null and the sheet name comes
        // from context.rgm(index).jvp(). Otherwise both parts come from the Hyperlink3 entry.
        if (bookIndex == context.rgu())
        {
            // An index outside 0..Count-1 gives an empty sheet name rather than an exception, e.g.
            // for index -1 or index == Count.
            if ((index >= 0) && (index < context.Count))
            {
                strArray[1] = context.rgm(index).jvp();
            }
            else
            {
                strArray[1] = "";
            }
        }
        else
        {
            Hyperlink3 link = context.rgg().ahio(bookIndex);
            strArray[0] = link.FormatAddress(context.rgl());
            // The sub-address list may be null. In that case, or when the index is out of range,
            // the sheet name is "".
            if ((link.SubAddresses() != null) && (index >= 0) && (index < link.SubAddresses().Length))
            {
                strArray[1] = link.SubAddresses()[index];
            }
            else
            {
                strArray[1] = "";
            }
        }
        return strArray;
    }

    /// <summary>
    /// Fills reference from the token at offset, following name tokens to the records they point at
    /// until a single-cell or area token is found.
    /// </summary>
    internal static bool TryReadCellRecord(WorkbookContext context, CellRangeReference reference, byte[] data, int offset)
    {
        // Each followed name index is recorded, and meeting one again returns false, so a chain
        // such as 2→5→2 ends instead of looping forever.
        List<int> visitedNames = new List<int>();
        while (true)
        {
            if ((data == null) || (data.Length <= 2))
            {
                return false;
            }
            int length = data.Length;
            // After a hop, offset is -1, so the next record's data is read through its own length
            // prefix.
            if (offset == -1)
            {
                length = BitConverter.ToUInt16(data, 0);
                offset = 2;
            }
            int bookIndex;
            string[] strArray;
            switch (data[offset])
            {
                case 0x23:
                case 0x43:
                case 0x63:
                    {
                        if (length != 5)
                        {
                            return false;
                        }
                        // The 5-byte token holds a one-based name number at +1: a stored 3 becomes
                        // index 2 for rft().ouq.
                        int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
                        if (visitedNames.Contains(nameIndex))
                        {
                            return false;
                        }
                        visitedNames.Add(nameIndex);
                        CellRecord record = context.rft().ouq(nameIndex);
                        data = record.Data();
                        offset = -1;
                        continue;
                    }
                case 0x39:
                case 0x59:
                case 0x79:
                    {
                        // This 7-byte token holds a reference index at +1 and a one-based name
                        // number at +3. The text and sheet name are written to reference before
                        // the checks below, so they stay set even when false is returned.
                        if (length != 7)
                        {
                            return false;
                        }
                        strArray = ResolveSheetReference(context, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
                        reference.text = strArray[0];
                        reference.sheetName = strArray[1];
                        if (strArray[1] == "")
                        {
                            return false;
                        }
                        int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
                        // Only names whose book index equals context.rgu() are followed. Others
                        // return false.
                        if (bookIndex != context.rgu())
                        {
                            return false;
                        }
                        if (visitedNames.Contains(nameIndex))
                        {
                            return false;
                        }
                        visitedNames.Add(nameIndex);
                        CellRecord record = context.rft().ouq(nameIndex);
                        data = record.Data();
                        offset = -1;
                        continue;
                    }
                case 0x3a:
                case 0x5a:
                case 0x7a:
                    if (length != 7)
                    {
                        return false;
                    }
                    strArray = ResolveSheetReference(context, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
                    reference.text = strArray[0];
                    reference.sheetName = strArray[1];
                    reference.firstRow = BitConverter.ToUInt16(data, offset + 3);
                    reference.firstColumn = data[offset + 5];
                    reference.lastRow = reference.firstRow;
                    reference.lastColumn = reference.firstColumn;
                    // Flag byte +6: a clear 0x80 bit sets isColumnRange and isRowRange, and a
                    // clear 0x40 bit sets isCopy and isSingleCell.
                    reference.isColumnRange = (data[offset + 6] & 0x80) == 0;
                    reference.isRowRange = reference.isColumnRange;
                    reference.isCopy = (data[offset + 6] & 0x40) == 0;
                    reference.isSingleCell = reference.isCopy;
                    // The result is whether the resolved sheet name is empty. The row, column and
                    // flag fields are filled either way.
                    return strArray[1] == "";

                case 0x3b:
                case 0x5b:
                case 0x7b:
                    if (length != 11)
                    {
                        return false;
                    }
                    strArray = ResolveSheetReference(context, BitConverter.ToUInt16(data, offset + 1), out bookIndex);
                    reference.text = strArray[0];
                    reference.sheetName = strArray[1];
                    reference.firstRow = BitConverter.ToUInt16(data, offset + 3);
                    reference.lastRow = BitConverter.ToUInt16(data, offset + 5);
                    reference.firstColumn = data[offset + 7];
                    reference.lastColumn = data[offset + 9];
                    // For areas, byte +8 gives isRowRange (0x80) and isSingleCell (0x40), and byte
                    // +10 gives isColumnRange and isCopy, each true when its bit is clear.
                    reference.isRowRange = (data[offset + 8] & 0x80) == 0;
                    reference.isSingleCell = (data[offset + 8] & 0x40) == 0;
                    reference.isColumnRange = (data[offset + 10] & 0x80) == 0;
                    reference.isCopy = (data[offset + 10] & 0x40) == 0;
                    return strArray[1] == "";
            }
            // An unknown kind returns false and leaves reference untouched.
            return false;
        }
    }

    /// <summary>
    /// Rows go to FirstX/LastX and columns to FirstY/LastY. There is no length check or prefix
    /// handling, so offset must point at the kind byte itself.
    /// </summary>
    internal static RangeBounds ReadAreaReference(WorkbookContext context, byte[] data, int offset, int row, int column, out bool isValid)
    {
        RangeBounds range = default(RangeBounds);
        switch (data[offset])
        {
            // Kinds 0x24/0x44/0x64 have no reference index: the row is at +1 and the column at +3.
            case 0x24:
            case 0x44:
            case 0x64:
                {
                    ushort cellRow = BitConverter.ToUInt16(data, offset + 1);
                    range.LastX = cellRow;
                    range.FirstX = cellRow;
                    byte cellColumn = data[offset + 3];
                    range.LastY = cellColumn;
                    range.FirstY = cellColumn;
                    isValid = true;
                    return range;
                }
            // Kinds 0x25/0x45/0x65 put rows at +1 and +3 and columns at +5 and +7.
            case 0x25:
            case 0x45:
            case 0x65:
                range.FirstX = BitConverter.ToUInt16(data, offset + 1);
                range.LastX = BitConverter.ToUInt16(data, offset + 3);
                range.FirstY = data[offset + 5];
                range.LastY = data[offset + 7];
                isValid = true;
                return range;

            // These kinds match the layouts above shifted by the two-byte reference index at +1.
            case 0x3a:
            case 0x5a:
            case 0x7a:
                {
                    ushort cellRow = BitConverter.ToUInt16(data, offset + 3);
                    range.LastX = cellRow;
                    range.FirstX = cellRow;
                    byte cellColumn = data[offset + 5];
                    range.LastY = cellColumn;
                    range.FirstY = cellColumn;
                    isValid = true;
                    return range;
                }
            case 0x3b:
            case 0x5b:
            case 0x7b:
                range.FirstX = BitConverter.ToUInt16(data, offset + 3);
                range.LastX = BitConverter.ToUInt16(data, offset + 5);
                range.FirstY = data[offset + 7];
                range.LastY = data[offset + 9];
                isValid = true;
                return range;
        }
        // Other kinds return default bounds with isValid false.
        isValid = false;
        return range;
    }

    /// <summary>
    /// Formats the token via FormatDetector and moves offset past it (7 or 11 bytes). An unknown
    /// kind returns null and leaves offset unchanged.
    /// </summary>
    internal static string ReadReferenceText(byte[] data, ref int offset, out bool isRowRange, out bool isColumnRange)
    {
        string str = null;
        isRowRange = false;
        isColumnRange = false;
        string separator = "";
        switch (data[offset])
        {
            case 0x3a:
            case 0x5a:
            case 0x7a:
            {
                ushort row = BitConverter.ToUInt16(data, offset + 3);
                byte column = data[offset + 5];
                str = FormatDetector.FormatCellAddress(row, column);
                offset += 7;
                break;
            }
            case 0x3b:
            case 0x5b:
            case 0x7b:
            {
                ushort num5 = BitConverter.ToUInt16(data, offset + 3);
                ushort num6 = BitConverter.ToUInt16(data, offset + 5);
                byte num7 = data[offset + 7];
                byte num8 = data[offset + 9];
                // A column span from 0 to 0xff marks whole rows. Rows are written one-based, so
                // stored rows 4 and 9 appear as 5 and 10.
                if ((num7 == 0) && (num8 == 0xff))
                {
                    str = string.Concat(new object[] { separator, num5 + 1, separator, num6 + 1 });
                    isRowRange = true;
                }
                else if ((num5 == 0) && (num6 == 0xffff))
                {
                    str = separator + FormatDetector.ColumnNumberToLetters(num7) + separator + FormatDetector.ColumnNumberToLetters(num8);
                    isColumnRange = true;
                }
                else
                {
                    // Any other area is written as its two corner addresses.
                    string str5 = FormatDetector.FormatCellAddress(num5, num7);
                    string str6 = FormatDetector.FormatCellAddress(num6, num8);
                    str = str5 + separator + str6;
                }
                offset += 11;
                break;
            }
        }
        return str;
    }

    /// <summary>
    /// Walks the record's data from byte 2, past the length prefix, and collects the text of each
    /// single-cell or area token. Both outputs stay null when the data is null.
    /// </summary>
    internal static void BuildFormulaText(CellRecord record, bool includeAll, out string rows, out string columns)
    {
        rows = null;
        columns = null;
        byte[] buffer = record.Data();
        if (buffer == null)
        {
            return;
        }
        StringBuilder builder = new StringBuilder();
        StringBuilder builder2 = new StringBuilder();
        int num = 2;
        bool isRowRange = false;
        bool isColumnRange = false;
        // Known kinds are skipped by their size (0x29 by 3, 0x3c kinds by 7, 0x3d kinds by 11).
        // Any other byte advances by one, and ReadReferenceText advances past reference tokens.
        while (num < buffer.Length)
        {
            switch (buffer[num])
            {
                case 0x29:
                    num += 3;
                    break;

                case 0x3a:
                case 0x3b:
                case 0x5a:
                case 0x5b:
                case 0x7a:
                case 0x7b:
                {
                    string item = ReadReferenceText(buffer, ref num, out isRowRange, out isColumnRange);
                    StringBuilder target = builder;
                    bool append = true;
                    // With includeAll, every reference goes to rows. Otherwise whole-column
                    // references go to columns, whole-row references go to rows, and all others
                    // are dropped.
                    if (!includeAll)
                    {
                        if (isColumnRange)
                        {
                            target = builder2;
                        }
                        else if (!isRowRange)
                        {
                            append = false;
                        }
                    }
                    if (append)
                    {
                        // Entries in each builder are separated by commas, with no comma before
                        // the first.
                        if (target.Length > 0)
                        {
                            target.Append(',');
                        }
                        target.Append(item);
                    }
                    break;
                }
                case 0x3c:
                case 0x5c:
                case 0x7c:
                    num += 7;
                    break;

                case 0x3d:
                case 0x5d:
                case 0x7d:
                    num += 11;
                    break;

                default:
                    num++;
                    break;
            }
        }
        // An empty builder yields null, not "".
        rows = (builder.Length == 0) ? null : builder.ToString();
        columns = (builder2.Length == 0) ? null : builder2.ToString();
    }

    /// <summary>
    /// Builds a length-prefixed token whose reference index at bytes 3–4 comes from
    /// context.rgr().kly(context.rgu(), sheetIndex). The flag bytes are left zero.
    /// </summary>
    internal static byte[] EncodeAreaReference(WorkbookContext context, int sheetIndex, RangeBounds bounds)
    {
        byte[] buffer;
        int num = context.rgr().kly(context.rgu(), sheetIndex);
        // If rows or columns differ, it builds a 13-byte area (prefix 11, kind 0x3b at byte 2).
        // Otherwise it builds a 9-byte single cell (prefix 7, kind 0x3a), e.g. bounds (5,5)-(5,5)
        // put row 5 at bytes 5–6 and column 5 at byte 7.
        if ((bounds.FirstX != bounds.LastX) || (bounds.FirstY != bounds.LastY))
        {
            buffer = new byte[13];
            buffer[0] = 11;
            buffer[2] = 0x3b;
            Array.Copy(BitConverter.GetBytes((ushort) bounds.FirstX), 0, buffer, 5, 2);
            Array.Copy(BitConverter.GetBytes((ushort) bounds.LastX), 0, buffer, 7, 2);
            buffer[9] = (byte) bounds.FirstY;
            buffer[11] = (byte) bounds.LastY;
        }
        else
        {
            buffer = new byte[9];
            buffer[0] = 7;
            buffer[2] = 0x3a;
            Array.Copy(BitConverter.GetBytes((ushort) bounds.FirstX), 0, buffer, 5, 2);
            buffer[7] = (byte) bounds.FirstY;
        }
        Array.Copy(BitConverter.GetBytes((ushort) num), 0, buffer, 3, 2);
        return buffer;
    }

    /// <summary>
    /// Text with a comma uses the pfc overload with six arguments, and other text uses the overload
    /// with seven.
    /// </summary>
    internal static byte[] EncodeStringReference(WorkbookContext context, int sheetIndex, string text)
    {
        byte[] buffer = null;
        bool isParse = false;
        if (text.IndexOf(',') != -1)
        {
            buffer = ObveRoc.pfc(context, sheetIndex, text, false, true, out isParse);
        }
        else
        {
            buffer = ObveRoc.pfc(context, sheetIndex, text, true, true, true, out isParse);
        }
        // Returns null when pfc reports no parse or gives no buffer.
        if (!isParse)
        {
            return null;
        }
        if (buffer == null)
        {
            return null;
        }
        // Prepends a two-byte length taken from the low bytes of buffer.Length, so a 7-byte result
        // becomes 9 bytes starting with the length 7.
        byte[] destinationArray = new byte[buffer.Length + 2];
        Array.Copy(BitConverter.GetBytes(buffer.Length), 0, destinationArray, 0, 2);
        Array.Copy(buffer, 0, destinationArray, 2, buffer.Length);
        return destinationArray;
    }
}
