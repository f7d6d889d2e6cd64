/*
 * Turns one formula operand's text into the byte token stored on its node, trying in order a
 * quoted string, a number, a sheet-name literal, a structured reference, and finally cell or range
 * references. Each token starts with one code byte chosen by the operand kind and, for references,
 * by IsArray, followed by a fixed-size payload. EncodeReferenceList splits text on colons and
 * hands each side to EncodeExternalRange or EncodeReference2, which falls back to EncodeReference
 * or EncodeNameReference when the text is not a plain cell address. Relative row and column
 * offsets (rowOffset, columnOffset) and the relative flags are written through BitHelper, so every
 * reference token shares that encoding.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class CellRecordEncoder
{
    /// <summary>
    /// Tries the literal forms first, so a quoted string or a numeric text never reaches the
    /// reference parsers; each branch stores its bytes with node.SetBytes and returns.
    /// </summary>
    private void WriteValue(FormulaNode2 node, OperandKind kind)
    {
        string text = node.GetText();

        // A quoted string token is laid out as a code byte, a two-byte character count, then the
        // UTF-16 characters without the quotes.
        if (text[0] == '"' && text[text.Length - 1] == '"')
        {
            // The catch below turns every failure in this block, including the length check, into
            // the same RecordException.
            try
            {
                // The count excludes the two quote characters, so "abc" with quotes gives 3.
                int length = text.Length - 2;
                if (length > 255)
                {
                    throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
                }

                if (length == 0)
                {
                    // For an empty string the two count bytes stay zero, leaving just the code
                    // byte.
                    node.SetBytes(new byte[3]);
                    node.GetBytes()[0] = 23;
                    return;
                }

                if (book.GetSettings().UnescapeStrings)
                {
                    text = CellTokenMapper.UnescapeName(text);
                    // Unescaping can shorten the text, so the count is taken again from the new
                    // text.
                    length = text.Length - 2;
                }

                byte[] array = Encoding.Unicode.GetBytes(text);
                node.SetBytes(new byte[3 + length * 2]);
                node.GetBytes()[0] = 23;
                Array.Copy(BitConverter.GetBytes(length), 0, node.GetBytes(), 1, 2);
                // Encoding.Unicode gives two bytes per character, so starting at offset 2 skips
                // the opening quote, and copying length * 2 bytes stops before the closing quote.
                Array.Copy(array, 2, node.GetBytes(), 3, length + length);
                return;
            }
            catch
            {
                throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
            }
        }

        if (SpreadsheetUtilities.IsValidNumericText(text))
        {
            double value = double.Parse(text, CultureInfo.InvariantCulture);
            // Values that are negative, above 65535 or not whole are stored as an 8-byte double;
            // the cast only runs once the range checks pass, because || stops early. For example
            // 3.5 gives 3.5 - 3 = 0.5, which is larger than Epsilon, so it goes here, while 42
            // falls through to the short form.
            if (value < 0d || value > 65535d || value - (ushort)value > double.Epsilon)
            {
                node.SetBytes(new byte[9]);
                node.GetBytes()[0] = 31;
                Array.Copy(BitConverter.GetBytes(value), 0, node.GetBytes(), 1, 8);
                return;
            }

            // Whole numbers from 0 to 65535 fit a two-byte unsigned payload, giving a 3-byte token
            // instead of 9.
            ushort number = (ushort)value;
            node.SetBytes(new byte[3]);
            node.GetBytes()[0] = 30;
            Array.Copy(BitConverter.GetBytes(number), 0, node.GetBytes(), 1, 2);
            return;
        }

        if (IsSheetNameLiteral(node.GetText()))
        {
            // The two resolved indices fill bytes 1-2 and 3-4; bytes 5-6 of the 7-byte token stay
            // zero.
            int[] indices = RangeList.ResolveReference(book.Sheets(), node.GetText());
            node.SetBytes(new byte[7]);
            switch (kind)
            {
                case OperandKind.Reference:
                    node.GetBytes()[0] = 57;
                    break;
                case OperandKind.Value:
                    node.GetBytes()[0] = 89;
                    break;
                case OperandKind.Array:
                    node.GetBytes()[0] = 121;
                    break;
            }

            Array.Copy(BitConverter.GetBytes((ushort)indices[0]), 0, node.GetBytes(), 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)indices[1]), 0, node.GetBytes(), 3, 2);
            return;
        }

        // Structured references are handled by FormulaCodec only when book.rfn() returns null;
        // otherwise they take the general reference path below.
        if (book.rfn() == null && IsStructuredReference(node.GetText()))
        {
            // -1 is passed when no sheetReference is set.
            int sheetIndex = -1;
            if (sheetReference != null)
            {
                sheetIndex = sheetReference.Workbook2().GetWorksheet().GetIndex();
            }

            bool isVolatile;
            node.SetBytes(FormulaCodec.EncodeFormula(book.Sheets(), sheetIndex, rowOffset, columnOffset, node.GetText(), kind, out isVolatile));
            // IsVolatile is only ever set to true here, so once one operand is volatile the flag
            // stays set for later operands.
            if (isVolatile)
            {
                IsVolatile = true;
            }

            return;
        }

        // Text with a sheet prefix goes straight to the single-reference encoder; everything else
        // may contain colons and is split first.
        if (HasSheetPrefix(node.GetText()))
        {
            node.SetBytes(EncodeReference2(node, node.GetText(), kind));
        }
        else
        {
            node.SetBytes(EncodeReferenceList(node, kind));
        }
    }

    /// <summary>
    /// Encodes one reference that may carry a sheet prefix before an unquoted '!', and returns the
    /// token rather than storing it. Any exception while parsing sends the text to EncodeReference
    /// instead.
    /// </summary>
    internal byte[] EncodeReference2(FormulaNode2 node, string reference, OperandKind kind)
    {
        byte[] array;
        int row = 0;
        int column = 0;
        bool columnAbsolute = false;
        bool rowAbsolute = false;
        bool wholeRow = false;
        bool wholeColumn = false;

        try
        {
            int index = CellValueHelpers.LastIndexOfUnquoted(reference, '!');
            // A trailing '!' with nothing after it yields a fixed 2-byte token.
            if (index == reference.Length - 1)
            {
                array = new byte[2];
                array[0] = 28;
                array[1] = 23;
                return array;
            }

            // With no '!' the text must be a plain cell address; a 7-byte token holds the row at
            // offset 1, the column at offset 5, and the relative flags in the column's high byte.
            if (index == -1)
            {
                if (!TryParseCellAddress(reference, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
                {
                    return EncodeReference(node, reference, kind);
                }

                array = new byte[7];
                BitHelper.WriteRow(array, 1, row, rowOffset, rowAbsolute, IsArray);
                BitHelper.WriteColumn(array, 5, column, columnOffset, columnAbsolute, IsArray);
                if (!columnAbsolute)
                {
                    // Bit 6 of byte 6 marks a relative column and bit 7 a relative row; absolute
                    // parts leave them clear.
                    array[6] |= 64;
                }

                if (!rowAbsolute)
                {
                    array[6] |= 128;
                }

                // IsArray picks a second set of code bytes; within each set the code follows the
                // operand kind.
                if (IsArray)
                {
                    switch (kind)
                    {
                        case OperandKind.Reference:
                            array[0] = 44;
                            break;
                        case OperandKind.Value:
                            array[0] = 76;
                            break;
                        case OperandKind.Array:
                            array[0] = 108;
                            break;
                    }
                }
                else
                {
                    switch (kind)
                    {
                        case OperandKind.Reference:
                            array[0] = 36;
                            break;
                        case OperandKind.Value:
                            array[0] = 68;
                            break;
                        case OperandKind.Array:
                            array[0] = 100;
                            break;
                    }
                }

                return array;
            }

            string sheetName = "";
            // A leading '!' (index 0) leaves the sheet name empty.
            if (index != 0)
            {
                sheetName = reference.Substring(0, index);
            }

            // ParseReference returns three values, read here as the first sheet index, the
            // external index and the last sheet index; a first index of -1 means the prefix did
            // not resolve and EncodeReference takes over.
            int[] sheetIndices = FormulaHelper.ParseReference(book.Sheets(), sheetName);
            int sheetIndex = sheetIndices[0];
            int externalIndex = sheetIndices[1];
            int lastSheetIndex = sheetIndices[2];
            string cellName = reference.Substring(index + 1);
            if (sheetIndex == -1)
            {
                return EncodeReference(node, reference, kind);
            }

            // A cell part that is not an address is either matched against the decoded string and
            // given a 9-byte token carrying only the sheet index, or treated as a name through
            // EncodeNameReference.
            if (!TryParseCellAddress(cellName, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
            {
                if (cellName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", 3))
                {
                    array = new byte[9];
                    switch (kind)
                    {
                        case OperandKind.Reference:
                            array[0] = 60;
                            break;
                        case OperandKind.Value:
                            array[0] = 92;
                            break;
                        case OperandKind.Array:
                            array[0] = 124;
                            break;
                    }

                    Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
                    return array;
                }

                return EncodeNameReference(book, externalIndex, sheetIndex, lastSheetIndex, cellName, node.Kind(), kind);
            }

            // The sheet-qualified cell token is 9 bytes: sheet index at 1-2, row at 3, column at
            // 7, with the relative flags in byte 8.
            array = new byte[9];
            BitHelper.WriteRow(array, 3, row, rowOffset, rowAbsolute, IsArray);
            BitHelper.WriteColumn(array, 7, column, columnOffset, columnAbsolute, IsArray);
            if (!columnAbsolute)
            {
                array[8] |= 64;
            }

            if (!rowAbsolute)
            {
                array[8] |= 128;
            }

            switch (kind)
            {
                case OperandKind.Reference:
                    array[0] = 58;
                    break;
                case OperandKind.Value:
                    array[0] = 90;
                    break;
                case OperandKind.Array:
                    array[0] = 122;
                    break;
            }

            Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
            return array;
        }
        catch (Exception)
        {
            return EncodeReference(node, reference, kind);
        }
    }

    /// <summary>
    /// Splits the node text on colons and picks a range encoder; without any colon the text is
    /// encoded as a single reference.
    /// </summary>
    private byte[] EncodeReferenceList(FormulaNode2 node, OperandKind kind)
    {
        int first = node.GetText().IndexOf(':');
        if (first == -1)
        {
            return EncodeReference2(node, node.GetText(), kind);
        }

        int last = node.GetText().LastIndexOf(':');
        // When the first colon is followed by a backslash, that colon is skipped and the last
        // colon is used as the only split point.
        if (first != node.GetText().Length - 1 && node.GetText()[first + 1] == '\\')
        {
            first = last;
        }

        int sheetSeparator = node.GetText().LastIndexOf('!');
        // With a single split point, a '!' in the left half means a sheet-qualified range;
        // otherwise both halves go to EncodeExternalRange.
        if (first == last)
        {
            string start = node.GetText().Substring(0, first);
            string end = node.GetText().Substring(first + 1).TrimEnd();
            sheetSeparator = start.LastIndexOf('!');
            if (sheetSeparator != -1)
            {
                return EncodeQualifiedRange(node, start, end, sheetSeparator, kind);
            }

            return EncodeExternalRange(node, start, end, kind);
        }

        // Several colons with a '!' describe a span of sheets and a cell range. For
        // "Sheet1:Sheet3!A1:B2" the separator is at 13 and the last colon at 16, giving sheets
        // "Sheet1:Sheet3", start "A1" and end "B2".
        if (sheetSeparator != -1)
        {
            string sheets = node.GetText().Substring(0, sheetSeparator);
            string rangeStart = node.GetText().Substring(sheetSeparator + 1, last - sheetSeparator - 1);
            string rangeEnd = node.GetText().Substring(last + 1);
            return EncodeSheetArea(node, sheets, rangeStart, rangeEnd, kind);
        }

        // Otherwise the parts are paired into ranges, and an odd last part becomes a single
        // reference. For "A1:B2:C3" this gives a 13-byte range plus a 7-byte cell, and one extra
        // byte for the joining code, 21 in total.
        string[] parts = node.GetText().Split(':');
        ArrayList arrayList = new ArrayList();
        int totalLength = 0;
        for (int i = 0; i < parts.Length; i += 2)
        {
            byte[] part;
            if (i + 1 < parts.Length)
            {
                part = EncodeExternalRange(node, parts[i], parts[i + 1], kind);
            }
            else
            {
                part = EncodeReference2(node, parts[i], kind);
            }

            arrayList.Add(part);
            totalLength += part.Length;
            if (i != 0)
            {
                totalLength++;
            }
        }

        byte[] result = new byte[totalLength];
        int offset = 0;
        // The joining code 17 is written after each part except the first, so the operator follows
        // its two operands.
        for (int j = 0; j < arrayList.Count; j++)
        {
            byte[] part = (byte[])arrayList[j];
            Array.Copy(part, 0, result, offset, part.Length);
            offset += part.Length;
            if (j != 0)
            {
                result[offset++] = 17;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a 13-byte area token: code byte, start row at 1, end row at 5, start column at 9, end
    /// column at 11, with the start's relative flags in byte 10 and the end's in byte 12. Any
    /// exception while building it becomes a RecordException.
    /// </summary>
    internal byte[] EncodeExternalRange(FormulaNode2 node, string start, string end, OperandKind kind)
    {
        byte[] array = new byte[13];
        bool startRowAbsolute = false;
        bool startColumnAbsolute = false;
        bool startWholeRow = false;
        bool startWholeColumn = false;
        bool endRowAbsolute = false;
        bool endColumnAbsolute = false;
        bool endWholeRow = false;
        bool endWholeColumn = false;

        try
        {
            int startRow;
            int startColumn;
            int endRow;
            int endColumn;
            bool startParsed = TryParseCellAddress(start, out startRow, out startColumn, true, ref startRowAbsolute, ref startColumnAbsolute, ref startWholeRow, ref startWholeColumn);
            bool endParsed = TryParseCellAddress(end, out endRow, out endColumn, true, ref endRowAbsolute, ref endColumnAbsolute, ref endWholeRow, ref endWholeColumn);

            // If either end fails to parse, or one end is a whole row or whole column and the
            // other is not, each end is encoded as its own reference and joined by code 17; kind
            // becomes Reference unless it is Array.
            if (!startParsed || !endParsed || startWholeRow != endWholeRow || startWholeColumn != endWholeColumn)
            {
                if (kind != OperandKind.Array)
                {
                    kind = OperandKind.Reference;
                }

                // This path overwrites the node's text and bytes, so after the call the node text
                // holds the end part.
                node.SetText(start);
                node.SetBytes(null);
                byte[] array3 = EncodeReference2(node, node.GetText(), kind);
                node.SetText(end);
                node.SetBytes(null);
                byte[] array4 = EncodeReference2(node, node.GetText(), kind);
                array = new byte[array3.Length + array4.Length + 1];
                Array.Copy(array3, 0, array, 0, array3.Length);
                Array.Copy(array4, 0, array, array3.Length, array4.Length);
                array[array.Length - 1] = 17;
                return array;
            }

            // For whole rows only the rows are written; the end column is set to 16383 and the
            // start column stays 0, so the area spans every column.
            if (startWholeRow)
            {
                BitHelper.WriteRow(array, 1, startRow, rowOffset, startRowAbsolute, IsArray);
                BitHelper.WriteRow(array, 5, endRow, rowOffset, endRowAbsolute, IsArray);
                Array.Copy(BitConverter.GetBytes(16383), 0, array, 11, 2);
                if (!startRowAbsolute)
                {
                    array[10] |= 128;
                }

                if (!endRowAbsolute)
                {
                    array[12] |= 128;
                }
            }
            else if (startWholeColumn)
            {
                // For whole columns the end row is set to 1048575 and the start row stays 0, so
                // the area spans every row; only the column flags are applied.
                Array.Copy(BitConverter.GetBytes(1048575), 0, array, 5, 4);
                BitHelper.WriteColumn(array, 9, startColumn, columnOffset, startColumnAbsolute, IsArray);
                BitHelper.WriteColumn(array, 11, endColumn, columnOffset, endColumnAbsolute, IsArray);
                if (!startColumnAbsolute)
                {
                    array[10] |= 64;
                }

                if (!endColumnAbsolute)
                {
                    array[12] |= 64;
                }
            }
            else
            {
                BitHelper.WriteRow(array, 1, startRow, rowOffset, startRowAbsolute, IsArray);
                BitHelper.WriteRow(array, 5, endRow, rowOffset, endRowAbsolute, IsArray);
                BitHelper.WriteColumn(array, 9, startColumn, columnOffset, startColumnAbsolute, IsArray);
                BitHelper.WriteColumn(array, 11, endColumn, columnOffset, endColumnAbsolute, IsArray);
                if (!startRowAbsolute)
                {
                    array[10] |= 128;
                }

                if (!startColumnAbsolute)
                {
                    array[10] |= 64;
                }

                if (!endRowAbsolute)
                {
                    array[12] |= 128;
                }

                if (!endColumnAbsolute)
                {
                    array[12] |= 64;
                }
            }
        }
        catch (Exception)
        {
            throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
        }

        // The code byte is chosen after the payload is built, in the same IsArray and kind pattern
        // as the single-cell token.
        if (IsArray)
        {
            switch (kind)
            {
                case OperandKind.Reference:
                    array[0] = 45;
                    break;
                case OperandKind.Value:
                    array[0] = 77;
                    break;
                case OperandKind.Array:
                    array[0] = 109;
                    break;
            }
        }
        else
        {
            switch (kind)
            {
                case OperandKind.Reference:
                    array[0] = 37;
                    break;
                case OperandKind.Value:
                    array[0] = 69;
                    break;
                case OperandKind.Array:
                    array[0] = 101;
                    break;
            }
        }

        return array;
    }

    /// <summary>
    /// Strips one pair of surrounding single quotes and turns each doubled quote back into one, so
    /// 'Q1''s data' becomes Q1's data; the name must be non-empty, and unquoted names are returned
    /// unchanged.
    /// </summary>
    private static string UnquoteSheetName(string name)
    {
        if (name[0] == '\'' && name[name.Length - 1] == '\'')
        {
            name = name.Substring(1, name.Length - 2);
            name = name.Replace("''", "'");
        }

        return name;
    }
}
