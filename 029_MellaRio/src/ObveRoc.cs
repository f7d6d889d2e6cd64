/*
 * Turns cell references, ranges and defined names written as text into compact binary formula
 * tokens, and checks whether a token buffer holds exactly one string constant. TryParseColumn and
 * TryParseCellReference turn text such as "$B$3" into a zero-based row and column, plus absolute
 * and missing flags. EncodeReference uses them to build an area, single-cell or name token, with
 * or without an external-sheet index. EncodeReferenceList joins several such tokens behind a
 * length header. Bad input either returns false, sets success to false and returns null, or throws
 * CriteriaException, depending on where it is found.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ObveRoc
{
    internal static bool IsSingleStringFormula(byte[] data, int offset)
    {
        // An offset of -1 means the default position 2.
        if (offset == -1)
        {
            offset = 2;
        }
        // The token must start with tag byte 23, followed by a one-byte character count and a flag
        // byte.
        if (data[offset] != 23)
        {
            return false;
        }
        int length = data[offset + 1];
        // A non-zero flag byte means two bytes per character. The token must then reach exactly to
        // the end of the array: 3 header bytes plus the character data.
        if (data[offset + 2] != 0)
        {
            // Example: offset 2, count 5, flag 1 needs data.Length == 15. With flag 0 it needs
            // data.Length == 10.
            return length * 2 + 3 == data.Length - offset;
        }
        return length + 3 == data.Length - offset;
    }

    /// <summary>
    /// Reads one to three letters as a bijective base-26 number and makes it zero-based: "A" gives
    /// 0 and "AB" gives (1*26+2)-1 = 27. It subtracts 'A', so it expects uppercase text, which both
    /// callers supply.
    /// </summary>
    private static bool TryParseColumn(string text, out int column)
    {
        column = 0;
        // Text longer than three letters is rejected before any arithmetic is done.
        if (text == null || text.Length > 3)
        {
            return false;
        }
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsLetter(text[i]))
            {
                return false;
            }
            column = column * 26 + text[i] - 'A' + 1;
        }
        if (column > 0)
        {
            column = column - 1;
        }
        // The largest accepted value is 16383, which is "XFD": 24*676 + 6*26 + 4 - 1.
        if (column > 16383)
        {
            return false;
        }
        return column >= 0;
    }

    /// <summary>
    /// Scans the text once. It allows at most one run of letters (the column), at most one run of
    /// digits (the row), and single '$' signs in front of them. The digit run must end the text.
    /// Example: "$B$3" gives column 1 and row 2, with both absolute flags set. "B" gives column 1
    /// and rowMissing true. Empty text returns true with both parts missing.
    /// </summary>
    internal static bool TryParseCellReference(string text, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool columnMissing, ref bool rowMissing)
    {
        // The -1 values double as "not seen yet" markers. They make a second letter run or a
        // second digit run fail.
        row = -1;
        column = -1;
        rowAbsolute = false;
        columnAbsolute = false;
        if (text == null)
        {
            return false;
        }
        // Uppercasing lets lowercase column letters pass the subtraction in TryParseColumn.
        text = text.ToUpper();
        char[] chars = text.ToCharArray();
        int start = 0;
        int i = 0;
        while (i < chars.Length)
        {
            if (char.IsLetter(chars[i]))
            {
                if (column != -1)
                {
                    return false;
                }
                start = i;
                // A column is absolute only when the '$' sits directly in front of its first
                // letter.
                if (i != 0 && chars[i - 1] == '$')
                {
                    columnAbsolute = true;
                }
                while (i < chars.Length && char.IsLetter(chars[i]))
                {
                    i++;
                }
                if (!TryParseColumn(text.Substring(start, i - start), out column))
                {
                    return false;
                }
            }
            else if (char.IsDigit(chars[i]))
            {
                if (row != -1)
                {
                    return false;
                }
                start = i;
                if (i != 0 && chars[i - 1] == '$')
                {
                    rowAbsolute = true;
                }
                while (i < chars.Length && char.IsDigit(chars[i]))
                {
                    i++;
                }
                if (!int.TryParse(text.Substring(start, i - start), out row))
                {
                    return false;
                }
                // Rows are 1-based in the text and 0-based in the output. So "0" fails, and rows
                // up to 1048576 are accepted.
                row = row - 1;
                if (row > 1048575 || row < 0)
                {
                    return false;
                }
                // Nothing may follow the row digits. This is why "3B" fails even though each run
                // is valid alone.
                if (i != chars.Length)
                {
                    return false;
                }
                // Steps past the end so that the loop exits.
                i++;
            }
            else
            {
                // Any other character fails. A '$' may not be the last character and may not
                // follow another '$'.
                if (chars[i] != '$')
                {
                    return false;
                }
                if (i == chars.Length - 1)
                {
                    return false;
                }
                if (i != 0 && chars[i - 1] == '$')
                {
                    return false;
                }
                i++;
            }
        }
        // The missing flags are set only on success. On a false return they keep whatever the
        // caller passed in.
        rowMissing = row == -1;
        columnMissing = column == -1;
        return true;
    }

    /// <summary>
    /// Uses the same scan as TryParseCellReference but tracks no flags. It also differs in two
    /// ways: null or empty text is false, and a letter run may not end the text. So "B" fails,
    /// while a digits-only text such as "12" still passes.
    /// </summary>
    public static bool IsCellReference(string text)
    {
        if (text == null || text == "")
        {
            return false;
        }
        text = text.ToUpper();
        char[] chars = text.ToCharArray();
        int start = 0;
        int column = -1;
        int row = -1;
        int i = 0;
        while (i < chars.Length)
        {
            if (char.IsLetter(chars[i]))
            {
                if (column != -1)
                {
                    return false;
                }
                start = i;
                while (i < chars.Length && char.IsLetter(chars[i]))
                {
                    i++;
                }
                if (!TryParseColumn(text.Substring(start, i - start), out column))
                {
                    return false;
                }
                // A column must be followed by something, so a reference made only of a column is
                // refused here.
                if (i == chars.Length)
                {
                    return false;
                }
            }
            else if (char.IsDigit(chars[i]))
            {
                if (row != -1)
                {
                    return false;
                }
                start = i;
                while (i < chars.Length && char.IsDigit(chars[i]))
                {
                    i++;
                }
                if (!int.TryParse(text.Substring(start, i - start), out row))
                {
                    return false;
                }
                row = row - 1;
                if (row > 1048575 || row < 0)
                {
                    return false;
                }
                if (i != chars.Length)
                {
                    return false;
                }
                i++;
            }
            else
            {
                if (chars[i] != '$')
                {
                    return false;
                }
                if (i == chars.Length - 1)
                {
                    return false;
                }
                if (i != 0 && chars[i - 1] == '$')
                {
                    return false;
                }
                i++;
            }
        }
        return true;
    }

    /// <summary>
    /// Builds one token list from comma-separated references. Each part is encoded in 3D form, and
    /// names may resolve to the name's own data. The result is a header (tag 41 plus a two-byte
    /// length) followed by the tokens. Byte 16 is appended after every token except the first, and
    /// byte 21 is optionally appended at the end. On the first part that fails, it returns null
    /// with success false.
    /// </summary>
    internal static byte[] EncodeReferenceList(WorkbookContext context, int sheetIndex, string text, bool addParentheses, bool allowNames, out bool success)
    {
        success = true;
        string[] parts = text.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }
        // A leading '=' is removed only from the first part, because that is where a formula's
        // equals sign would sit.
        if (parts.Length > 0 && parts[0][0] == '=')
        {
            parts[0] = parts[0].Substring(1);
        }
        // The buffer allows 12 bytes per part: the 11-byte 3D area token plus one separator byte.
        // It is trimmed to the used length before returning.
        byte[] buffer = new byte[12 * parts.Length + 3];
        buffer[0] = 41;
        int position = 3;
        for (int i = 0; i < parts.Length; i++)
        {
            byte[] token = EncodeReference(context, sheetIndex, parts[i], true, allowNames, true, out success);
            if (!success)
            {
                return null;
            }
            Array.Copy(token, 0, buffer, position, token.Length);
            position = position + token.Length;
            if (i > 0)
            {
                buffer[position] = 16;
                position = position + 1;
            }
        }
        if (addParentheses)
        {
            buffer[position] = 21;
            position = position + 1;
        }
        // With parentheses, the trailing byte 21 is left out of the stored length. Example: two
        // 7-byte cell tokens give position 3+7+7+1 = 18 and length 15. Adding parentheses gives
        // position 19, and the length is still 15.
        int headerSize = addParentheses ? 4 : 3;
        Array.Copy(BitConverter.GetBytes((ushort)(position - headerSize)), 0, buffer, 1, 2);
        byte[] result = new byte[position];
        Array.Copy(buffer, 0, result, 0, position);
        return result;
    }

    /// <summary>
    /// Encodes one reference. An optional sheet qualifier is split off first. The rest is then
    /// tried as an area, then as a single cell, and finally as a defined name. The token layout
    /// depends on whether a sheet was named or isThreeD is set.
    /// </summary>
    internal static byte[] EncodeReference(WorkbookContext context, int sheetIndex, string text, bool isThreeD, bool allowNames, bool useNameData, out bool success)
    {
        int referencedSheet = -1;
        int externSheetIndex = -1;
        int workbookIndex = -1;
        success = true;
        if (text[0] == '=')
        {
            text = text.Substring(1);
        }
        Regex regex = new Regex(RecordTableEnumerator.b("", 5));
        Match sheetMatch = regex.Match(text);
        bool hasSheet = false;
        // The match index marks a one-character separator. Everything before it is the sheet name,
        // which may be wrapped in single quotes, and everything after it is the cell part.
        if (sheetMatch.Success)
        {
            hasSheet = true;
            string sheetName = text.Substring(0, sheetMatch.Index).Trim();
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                if (sheetName == null || sheetName == "")
                {
                    throw new CriteriaException(StatusCode.InvalidSheetName, RecordTableEnumerator.b("", 5));
                }
            }
            // ParseReference gives the external-sheet index, workbook index and sheet index, in
            // that order. An external-sheet index of -1 means the sheet could not be resolved.
            int[] reference = FormulaHelper.ParseReference(context, sheetName);
            externSheetIndex = reference[0];
            workbookIndex = reference[1];
            referencedSheet = reference[2];
            if (externSheetIndex == -1)
            {
                throw new CriteriaException(StatusCode.InvalidSheetName, RecordTableEnumerator.b("", 5));
            }
            // From here on, sheetIndex refers to the qualified sheet, which matters for the name
            // lookup below.
            sheetIndex = referencedSheet;
            text = text.Substring(sheetMatch.Index + 1).Trim();
        }
        else
        {
            // With no sheet qualifier, both indexes come from the context for the given sheet, so
            // that a 3D token can still carry an external-sheet index.
            workbookIndex = context.rgu();
            externSheetIndex = context.rgr().kly(context.rgu(), sheetIndex);
        }

        regex = new Regex(RecordTableEnumerator.b("", 5));
        Match areaMatch = regex.Match(text);
        int row = 0;
        int column = 0;
        bool columnMissing = false;
        bool rowMissing = false;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool parsed = true;
        byte[] result = null;

        if (areaMatch.Success)
        {
            // The 3D area token is 11 bytes: tag 59, then the external-sheet index (bytes 1-2),
            // first row (3-4), last row (5-6), first column (7) and last column (9). Bytes 8 and
            // 10 stay zero.
            if (hasSheet || isThreeD)
            {
                result = new byte[11];
                result[0] = 59;
                Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, result, 1, 2);
                string first = text.Substring(0, areaMatch.Index).Trim();
                parsed = TryParseCellReference(first, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
                if (!parsed)
                {
                    throw new CriteriaException(StatusCode.InvalidCellReference, RecordTableEnumerator.b("", 5));
                }
                // A missing first row or first column is left at zero. A missing last row becomes
                // 65535 and a missing last column becomes 255. For example, "A:C" gives rows 0 to
                // 65535 and columns 0 to 2.
                if (!rowMissing)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 3, 2);
                }
                if (!columnMissing)
                {
                    result[7] = (byte)column;
                }
                string last = text.Substring(areaMatch.Index + 1).Trim();
                parsed = TryParseCellReference(last, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
                if (!parsed)
                {
                    throw new CriteriaException(StatusCode.InvalidCellReference, RecordTableEnumerator.b("", 5));
                }
                if (rowMissing)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)65535), 0, result, 5, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 5, 2);
                }
                if (columnMissing)
                {
                    result[9] = 255;
                }
                else
                {
                    result[9] = (byte)column;
                }
                return result;
            }

            // The plain area token is 9 bytes: tag 37, first row (1-2), last row (3-4), first
            // column (5) and last column (7). Missing parts are filled the same way as in the 3D
            // form.
            result = new byte[9];
            result[0] = 37;
            string areaStart = text.Substring(0, areaMatch.Index).Trim();
            parsed = TryParseCellReference(areaStart, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
            if (!parsed)
            {
                throw new CriteriaException(StatusCode.InvalidCellReference, RecordTableEnumerator.b("", 5));
            }
            if (!rowMissing)
            {
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 1, 2);
            }
            if (!columnMissing)
            {
                result[5] = (byte)column;
            }
            string areaEnd = text.Substring(areaMatch.Index + 1).Trim();
            parsed = TryParseCellReference(areaEnd, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
            if (!parsed)
            {
                throw new CriteriaException(StatusCode.InvalidCellReference, RecordTableEnumerator.b("", 5));
            }
            if (rowMissing)
            {
                Array.Copy(BitConverter.GetBytes((ushort)65535), 0, result, 3, 2);
            }
            else
            {
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 3, 2);
            }
            if (columnMissing)
            {
                result[7] = 255;
            }
            else
            {
                result[7] = (byte)column;
            }
            return result;
        }

        // A single-cell token needs both a row and a column. Text that only partly parses drops
        // through to the name lookup.
        parsed = TryParseCellReference(text, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
        if (parsed && !columnMissing && !rowMissing)
        {
            // The 3D cell token is 7 bytes: tag 58, the external-sheet index, the row, then the
            // column at byte 5.
            if (hasSheet || isThreeD)
            {
                result = new byte[7];
                result[0] = 58;
                Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, result, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 3, 2);
                result[5] = (byte)column;
                return result;
            }
            // The plain cell token is 5 bytes: tag 36, the row (1-2), then the column at byte 3.
            result = new byte[5];
            result[0] = 36;
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 1, 2);
            result[3] = (byte)column;
            return result;
        }

        if (!allowNames)
        {
            success = false;
            return null;
        }
        // A quoted name loses its first and last characters.
        if (text.Length > 0 && text[0] == '\'')
        {
            text = text.Substring(1, text.Length - 2);
        }
        // A name in another workbook is encoded by CellFormulaEncoder instead of the local lookup.
        if (workbookIndex != context.rgu())
        {
            result = CellFormulaEncoder.EncodeSheetReference(context, workbookIndex, externSheetIndex, sheetIndex, text, OperandKind2.Reference, OperandKind.Default);
            return result;
        }
        // Without a sheet qualifier the lookup uses -1 rather than the caller's sheet index.
        sheetIndex = hasSheet ? sheetIndex : -1;
        int nameIndex = context.rft().ouq(text, sheetIndex);
        if (nameIndex == -1)
        {
            success = false;
            return null;
        }
        CellRecord name = context.rft().ouq(nameIndex);
        CellRange6 range = name.GetRange();
        // A name without a range cannot be encoded, so the call fails.
        if (range == null)
        {
            success = false;
            return null;
        }
        // A sheet-qualified name becomes a 7-byte token: tag 57, the external-sheet index, and the
        // name index. The index is stored 1-based, so lookup result 0 is written as 1.
        if (hasSheet)
        {
            result = new byte[7];
            result[0] = 57;
            Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, result, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 3, 2);
            return result;
        }
        // With useNameData, the name's own stored bytes are returned in place of a name token.
        if (useNameData)
        {
            result = name.ExtractData();
            return result;
        }
        // Otherwise a 5-byte token is built: tag 35 followed by the 1-based name index.
        result = new byte[5];
        result[0] = 35;
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 1, 2);
        return result;
    }
}
