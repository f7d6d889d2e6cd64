/*
 * Checks cell reference text such as "$B$12" (letter column, one-based row number) and a byte
 * token's stated length, and builds a byte sequence from a comma-separated list of references.
 * TryParseCellRange and IsValidReference run the same left-to-right scan over letters, digits and
 * '$', and both hand each run of letters to TryParseColumn. EncodeReferenceTokens turns each
 * listed reference into bytes through ObveRoc.EncodeReference and wraps the results in a header
 * that carries their length.
 */
using System;

internal partial class ReferenceParser2
{
    /// <summary>
    /// An offset of -1 means offset 2. The byte at offset must be 23, the next byte is a count, and
    /// the byte after that selects one or two bytes per counted unit. With offset 2, data.Length
    /// 10, count 5 and selector 0, 5 + 3 equals the 8 remaining bytes, so the check passes.
    /// </summary>
    internal static bool IsValidTokenLength(byte[] data, int offset)
    {
        if (offset == -1)
        {
            offset = 2;
        }
        if (data[offset] != 23)
        {
            return false;
        }
        int length = data[offset + 1];
        if (data[offset + 2] != 0)
        {
            return length * 2 + 3 == data.Length - offset;
        }
        return length + 3 == data.Length - offset;
    }

    /// <summary>
    /// Reads up to three letters as a base-26 number with no zero digit, then makes it zero-based.
    /// "A" gives 0, "Z" gives 25, "AA" gives 26, and "XFD" gives 16383, the highest column
    /// accepted. Callers upper-case the text first, because the arithmetic subtracts 'A'.
    /// </summary>
    private static bool TryParseColumn(string text, out int column)
    {
        column = 0;
        if (text == null)
        {
            return false;
        }
        if (text.Length > 3)
        {
            return false;
        }
        for (int index = 0; index < text.Length; index++)
        {
            if (!char.IsLetter(text[index]))
            {
                return false;
            }
            column = column * 26 + text[index] - 'A' + 1;
        }
        if (column > 0)
        {
            column = column - 1;
        }
        if (column > 16383)
        {
            return false;
        }
        return column >= 0;
    }

    /// <summary>
    /// Reads an optional column, then an optional row, each of which may be preceded by '$'. For
    /// "$B12", column is 1 with isColumnAbsolute set, and row is 11. "B" alone sets isWholeColumn,
    /// "12" alone sets isWholeRow, and an empty string returns true with both flags set. On
    /// failure, the two whole flags keep the values passed in.
    /// </summary>
    internal static bool TryParseCellRange(string text, out int row, out int column, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isWholeRow, ref bool isWholeColumn)
    {
        row = -1;
        column = -1;
        isRowAbsolute = false;
        isColumnAbsolute = false;
        if (text == null)
        {
            return false;
        }
        text = text.ToUpper();
        char[] chars = text.ToCharArray();
        int start = 0;
        int index = 0;
        while (index < chars.Length)
        {
            if (char.IsLetter(chars[index]))
            {
                // A second run of letters, as in "B1C", is rejected.
                if (column != -1)
                {
                    return false;
                }
                start = index;
                if (index != 0 && chars[index - 1] == '$')
                {
                    isColumnAbsolute = true;
                }
                while (index < chars.Length && char.IsLetter(chars[index]))
                {
                    index++;
                }
                if (!TryParseColumn(text.Substring(start, index - start), out column))
                {
                    return false;
                }
            }
            else if (char.IsDigit(chars[index]))
            {
                if (row != -1)
                {
                    return false;
                }
                start = index;
                if (index != 0 && chars[index - 1] == '$')
                {
                    isRowAbsolute = true;
                }
                while (index < chars.Length && char.IsDigit(chars[index]))
                {
                    index++;
                }
                // The row is stored zero-based, so "12" gives 11.
                if (!int.TryParse(text.Substring(start, index - start), out row))
                {
                    return false;
                }
                row = row - 1;
                if (row > 1048575 || row < 0)
                {
                    return false;
                }
                // The row must end the text, so "12B" is rejected.
                if (index != chars.Length)
                {
                    return false;
                }
            }
            else
            {
                // A '$' is skipped only when another character follows it and the character before
                // it is not also '$'.
                if (chars[index] != '$')
                {
                    return false;
                }
                if (index == chars.Length - 1)
                {
                    return false;
                }
                if (index != 0 && chars[index - 1] == '$')
                {
                    return false;
                }
                index++;
            }
        }
        isWholeColumn = row == -1;
        isWholeRow = column == -1;
        return true;
    }

    /// <summary>
    /// Uses the same scan rules as TryParseCellRange but records no flags. A run of letters may not
    /// end the text, so "B" is rejected while "12" and "B$12" pass. Null and empty input are
    /// rejected.
    /// </summary>
    public static bool IsValidReference(string reference)
    {
        if (reference == null)
        {
            return false;
        }
        if (reference == "")
        {
            return false;
        }
        reference = reference.ToUpper();
        char[] chars = reference.ToCharArray();
        int start = 0;
        int column = -1;
        int row = -1;
        int index = 0;
        while (index < chars.Length)
        {
            if (char.IsLetter(chars[index]))
            {
                if (column != -1)
                {
                    return false;
                }
                start = index;
                while (index < chars.Length && char.IsLetter(chars[index]))
                {
                    index++;
                }
                if (!TryParseColumn(reference.Substring(start, index - start), out column))
                {
                    return false;
                }
                if (index == chars.Length)
                {
                    return false;
                }
            }
            else if (char.IsDigit(chars[index]))
            {
                if (row != -1)
                {
                    return false;
                }
                start = index;
                while (index < chars.Length && char.IsDigit(chars[index]))
                {
                    index++;
                }
                if (!int.TryParse(reference.Substring(start, index - start), out row))
                {
                    return false;
                }
                row = row - 1;
                if (row > 1048575 || row < 0)
                {
                    return false;
                }
                if (index != chars.Length)
                {
                    return false;
                }
            }
            else
            {
                if (chars[index] != '$')
                {
                    return false;
                }
                if (index == chars.Length - 1)
                {
                    return false;
                }
                if (index != 0 && chars[index - 1] == '$')
                {
                    return false;
                }
                index++;
            }
        }
        return true;
    }

    /// <summary>
    /// Buffer layout: byte 41, then a two-byte length written with BitConverter in the machine's
    /// byte order, then each part's token. Byte 16 is added after every part except the first, and
    /// byte 21 is added at the end when addParenthesis is set. If any part fails, the method
    /// returns null and success is false.
    /// </summary>
    internal static byte[] EncodeReferenceTokens(Workbook2 workbook, int sheetIndex, string references, bool addParenthesis, bool tokenOption, out bool success)
    {
        success = true;
        string[] parts = references.Split(new char[] { ',' });
        for (int index = 0; index < parts.Length; index++)
        {
            parts[index] = parts[index].Trim();
        }
        // Only the first part loses a leading '='.
        if (parts.Length > 0 && parts[0].Length > 0 && parts[0][0] == '=')
        {
            parts[0] = parts[0].Substring(1);
        }
        // Reserves 12 bytes per part plus the 3 header bytes; the result is trimmed to the bytes
        // actually written.
        byte[] buffer = new byte[12 * parts.Length + 3];
        buffer[0] = 41;
        int position = 3;
        for (int part = 0; part < parts.Length; part++)
        {
            string text = parts[part];
            byte[] token = ObveRoc.EncodeReference(workbook.Sheets(), sheetIndex, text, true, tokenOption, true, out success);
            if (!success)
            {
                return null;
            }
            Array.Copy(token, 0, buffer, position, token.Length);
            position = position + token.Length;
            if (part > 0)
            {
                buffer[position] = 16;
                position = position + 1;
            }
        }
        if (addParenthesis)
        {
            buffer[position] = 21;
            position = position + 1;
        }
        int size = position;
        // The stored length leaves out the header and the trailing 21. For two 7-byte tokens with
        // no parenthesis, position reaches 3 + 7 + 7 + 1 = 18 and 15 is stored. With the
        // parenthesis, position is 19 and 15 is still stored.
        int headerLength = addParenthesis ? 4 : 3;
        Array.Copy(BitConverter.GetBytes((ushort)(size - headerLength)), 0, buffer, 1, 2);
        byte[] result = new byte[position];
        Array.Copy(buffer, 0, result, 0, position);
        return result;
    }
}
