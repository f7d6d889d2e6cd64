/*
 * Turns reference text from a formula node into byte sequences. ParseFormula splits the text on
 * colons and '!' marks and passes each piece to BuildRecord, Encode3DReference or an
 * EncodeReference overload. When it encodes several pieces, it writes one byte 17 after each piece
 * but the first. Rows and columns are written raw unless IsPrimary() is true and the part is
 * relative; then they are stored as offsets from ColumnCount (rows, modulo 65536) and ColumnOrigin
 * (columns, modulo 256). Flag bit 128 marks a relative row and flag bit 64 a relative column.
 * ParseCellPart and UnquoteSheetName split single reference ends and clean sheet names.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellBlockWriter
{
    /// <summary>
    /// Writes a 4-byte reference at offset: two row bytes, one column byte, and a flag byte at
    /// offset+3. The flag byte is only OR-ed into, so the caller must pass it cleared or earlier
    /// bits survive. Only the first two bytes of BitConverter.GetBytes(row) are copied, which are
    /// the low bytes on a little-endian machine.
    /// </summary>
    internal void WriteRefBytes(byte[] data, int offset, int row, int column, bool isRowAbsolute, bool isColumnAbsolute)
    {
        if (!IsPrimary() || isRowAbsolute)
        {
            Array.Copy(BitConverter.GetBytes(row), 0, data, offset, 2);
        }
        else if (row < ColumnCount)
        {
            // A relative row below the base wraps to a negative offset modulo 65536: with
            // ColumnCount 10 and row 3 this stores 65535 - 10 + 3 + 1 = 65529, which is -7 in 16
            // bits.
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - ColumnCount + row + 1)), 0, data, offset, 2);
        }
        else
        {
            // Rows at or above ColumnCount store the plain offset, so row 12 with ColumnCount 10
            // gives 2.
            Array.Copy(BitConverter.GetBytes((ushort)(row - ColumnCount)), 0, data, offset, 2);
        }

        if (!IsPrimary() || isColumnAbsolute)
        {
            data[offset + 2] = (byte)column;
        }
        else if (column < ColumnOrigin)
        {
            // Columns wrap the same way in 8 bits: ColumnOrigin 5 and column 2 give 255 - 5 + 2 +
            // 1 = 253, which is -3.
            data[offset + 2] = (byte)(255 - ColumnOrigin + column + 1);
        }
        else
        {
            data[offset + 2] = (byte)(column - ColumnOrigin);
        }

        // The flags depend only on the absolute switches, so they are set even when IsPrimary() is
        // false and the numbers were written raw.
        if (!isColumnAbsolute)
        {
            data[offset + 3] |= 64;
        }
        if (!isRowAbsolute)
        {
            data[offset + 3] |= 128;
        }
    }

    /// <summary>
    /// Chooses an encoding by the shape of the text. No colon gives a single reference. One colon
    /// gives an area, or a sheet-qualified record when the left side holds '!'. Several colons with
    /// a '!' give a 3D reference, and several colons without one give a chain of areas.
    /// </summary>
    private byte[] ParseFormula(FormulaNode2 node, OperandKind kind)
    {
        int firstColon = node.GetText().IndexOf(':');
        if (firstColon == -1)
        {
            return EncodeReference(node, node.GetText(), kind);
        }

        int lastColon = node.GetText().LastIndexOf(':');
        // A backslash right after the first colon makes the code treat the last colon as the only
        // one, so the text takes the single-colon path. The length check keeps the index inside
        // the text when the colon is the last character.
        if (firstColon != node.GetText().Length - 1 && node.GetText()[firstColon + 1] == '\\')
        {
            firstColon = lastColon;
        }

        int sheetMark = node.GetText().LastIndexOf('!');
        if (firstColon == lastColon)
        {
            string left = node.GetText().Substring(0, firstColon);
            string right = node.GetText().Substring(firstColon + 1).TrimEnd();
            // Only the part left of the colon is searched for '!', so a sheet mark after the colon
            // does not count here.
            sheetMark = left.LastIndexOf('!');
            if (sheetMark != -1)
            {
                return BuildRecord(node, left, right, sheetMark, kind);
            }
            return EncodeReference(node, left, right, kind);
        }

        if (sheetMark != -1)
        {
            // 'S1:S3!A1:B2' splits into first sheet 'S1', last sheet 'S3', start 'A1' and end
            // 'B2'. The Substring lengths are non-negative only when the '!' lies between the
            // first and last colon.
            string firstSheet = node.GetText().Substring(0, firstColon);
            string lastSheet = node.GetText().Substring(firstColon + 1, sheetMark - firstColon - 1);
            string start = node.GetText().Substring(sheetMark + 1, lastColon - sheetMark - 1);
            string end = node.GetText().Substring(lastColon + 1);
            return Encode3DReference(node, firstSheet, lastSheet, start, end, kind);
        }

        string[] parts = node.GetText().Split(new char[] { ':' });
        ArrayList pieces = new ArrayList();
        int length = 0;
        // Parts are taken in pairs as areas, and an odd last part is encoded alone, so 'A1:B2:C3'
        // gives the area A1:B2 and the single reference C3.
        for (int index = 0; index < parts.Length; index += 2)
        {
            byte[] piece;
            if (index + 1 < parts.Length)
            {
                piece = EncodeReference(node, parts[index], parts[index + 1], kind);
            }
            else
            {
                piece = EncodeReference(node, parts[index], kind);
            }
            pieces.Add(piece);
            length += piece.Length;
            // Every piece after the first needs one extra byte for the operator written after it.
            if (index != 0)
            {
                length++;
            }
        }

        byte[] result = new byte[length];
        int position = 0;
        for (int pieceIndex = 0; pieceIndex < pieces.Count; pieceIndex++)
        {
            byte[] piece = (byte[])pieces[pieceIndex];
            Array.Copy(piece, 0, result, position, piece.Length);
            position += piece.Length;
            if (pieceIndex != 0)
            {
                // The operator follows the piece it joins, so pieces P0, P1 and P2 are laid out as
                // P0, P1, 17, P2, 17.
                result[position++] = 17;
            }
        }
        return result;
    }

    /// <summary>
    /// Encodes an area from two cell texts into 9 bytes. Byte 0 is the token, bytes 1-2 and 3-4
    /// hold the first and second row, bytes 5 and 7 the first and second column, and bytes 6 and 8
    /// their flag bits.
    /// </summary>
    internal byte[] EncodeReference(FormulaNode2 node, string first, string second, OperandKind kind)
    {
        byte[] result = new byte[9];
        bool firstRowAbsolute = false;
        bool firstColumnAbsolute = false;
        bool firstWholeRow = false;
        bool firstWholeColumn = false;
        bool secondRowAbsolute = false;
        bool secondColumnAbsolute = false;
        bool secondWholeRow = false;
        bool secondWholeColumn = false;
        try
        {
            int firstRow;
            int firstColumn;
            int secondRow;
            int secondColumn;
            bool firstParsed = TryParseReference(first, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
            bool secondParsed = TryParseReference(second, out secondRow, out secondColumn, true, ref secondRowAbsolute, ref secondColumnAbsolute, ref secondWholeRow, ref secondWholeColumn);

            // Some inputs fall back to separate encodings: a half that does not parse, or halves
            // that differ in being whole rows or whole columns. Each half is then encoded on its
            // own and byte 17 is appended, with kind forced to Reference unless it is Array.
            if (!firstParsed || !secondParsed || firstWholeRow != secondWholeRow || firstWholeColumn != secondWholeColumn)
            {
                if (kind != OperandKind.Array)
                {
                    kind = OperandKind.Reference;
                }
                // The node's text and data are overwritten for each half, so the node is left
                // holding the second half.
                node.SetText(first);
                node.SetData(null);
                byte[] head = EncodeReference(node, node.GetText(), kind);
                node.SetText(second);
                node.SetData(null);
                byte[] tail = EncodeReference(node, node.GetText(), kind);
                byte[] combined = new byte[head.Length + tail.Length + 1];
                Array.Copy(head, 0, combined, 0, head.Length);
                Array.Copy(tail, 0, combined, head.Length, tail.Length);
                combined[combined.Length - 1] = 17;
                return combined;
            }

            if (firstWholeRow)
            {
                if (!IsPrimary() || firstRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(firstRow), 0, result, 1, 2);
                }
                else if (firstRow < ColumnCount)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - ColumnCount + firstRow + 1)), 0, result, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(firstRow - ColumnCount)), 0, result, 1, 2);
                }
                // A whole row spans to column 255, so the second column byte is preset here. The
                // second half, also a whole row, leaves byte 7 alone.
                result[7] = 255;
                if (!firstRowAbsolute)
                {
                    result[6] |= 128;
                }
            }
            else if (firstWholeColumn)
            {
                // A whole column spans to row 65535, so both bytes of the second row are preset,
                // while the first row stays 0.
                result[3] = 255;
                result[4] = 255;
                if (!IsPrimary() || firstColumnAbsolute)
                {
                    result[5] = (byte)firstColumn;
                }
                else if (firstColumn < ColumnOrigin)
                {
                    result[5] = (byte)(255 - ColumnOrigin + firstColumn + 1);
                }
                else
                {
                    result[5] = (byte)(firstColumn - ColumnOrigin);
                }
                if (!firstColumnAbsolute)
                {
                    result[6] |= 64;
                }
            }
            else
            {
                if (!IsPrimary() || firstRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(firstRow), 0, result, 1, 2);
                }
                else if (firstRow < ColumnCount)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - ColumnCount + firstRow + 1)), 0, result, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(firstRow - ColumnCount)), 0, result, 1, 2);
                }

                if (!IsPrimary() || firstColumnAbsolute)
                {
                    result[5] = (byte)firstColumn;
                }
                else if (firstColumn < ColumnOrigin)
                {
                    result[5] = (byte)(255 - ColumnOrigin + firstColumn + 1);
                }
                else
                {
                    result[5] = (byte)(firstColumn - ColumnOrigin);
                }

                if (!firstRowAbsolute)
                {
                    result[6] |= 128;
                }
                if (!firstColumnAbsolute)
                {
                    result[6] |= 64;
                }
            }

            if (secondWholeRow)
            {
                if (!IsPrimary() || secondRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(secondRow), 0, result, 3, 2);
                }
                else if (secondRow < ColumnCount)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - ColumnCount + secondRow + 1)), 0, result, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(secondRow - ColumnCount)), 0, result, 3, 2);
                }
                if (!secondRowAbsolute)
                {
                    result[8] |= 128;
                }
            }
            else if (secondWholeColumn)
            {
                if (!IsPrimary() || secondColumnAbsolute)
                {
                    result[7] = (byte)secondColumn;
                }
                else if (secondColumn < ColumnOrigin)
                {
                    result[7] = (byte)(255 - ColumnOrigin + secondColumn + 1);
                }
                else
                {
                    result[7] = (byte)(secondColumn - ColumnOrigin);
                }
                if (!secondColumnAbsolute)
                {
                    result[8] |= 64;
                }
            }
            else
            {
                if (!IsPrimary() || secondRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(secondRow), 0, result, 3, 2);
                }
                else if (secondRow < ColumnCount)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - ColumnCount + secondRow + 1)), 0, result, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(secondRow - ColumnCount)), 0, result, 3, 2);
                }

                if (!IsPrimary() || secondColumnAbsolute)
                {
                    result[7] = (byte)secondColumn;
                }
                else if (secondColumn < ColumnOrigin)
                {
                    result[7] = (byte)(255 - ColumnOrigin + secondColumn + 1);
                }
                else
                {
                    result[7] = (byte)(secondColumn - ColumnOrigin);
                }

                if (!secondRowAbsolute)
                {
                    result[8] |= 128;
                }
                if (!secondColumnAbsolute)
                {
                    result[8] |= 64;
                }
            }
        }
        catch (Exception)
        {
            // Any exception in the try becomes a RecordException with InvalidReference and
            // DefaultText, without the inner exception attached. This includes exceptions from the
            // nested encodes of the fallback.
            throw new RecordException(ErrorCode.InvalidReference, DefaultText);
        }

        // Only the second half's flags are checked. When IsPrimary() is true and that half is
        // relative in row or column, token 45 is used whatever kind was requested.
        if (IsPrimary() && (!secondColumnAbsolute || !secondRowAbsolute))
        {
            result[0] = 45;
            return result;
        }

        // A kind not listed here leaves byte 0 at zero.
        switch (kind)
        {
            case OperandKind.Reference:
                result[0] = 37;
                break;
            case OperandKind.Value:
                result[0] = 69;
                break;
            case OperandKind.Array:
                result[0] = 101;
                break;
        }
        return result;
    }

    /// <summary>
    /// Splits one end of a reference into a 0-based row and column. A missing part is filled with 0
    /// for the first end and with the far edge for the second: column 255 or row 65535.
    /// </summary>
    private void ParseCellPart(string text, out int row, out int column, bool isFirst)
    {
        // Text not starting with an uppercase letter is read as a row number only, so '5' gives
        // row 4. Lowercase letters or other characters make int.Parse throw a FormatException, and
        // empty text throws on text[0].
        if (text[0] < 'A' || text[0] > 'Z')
        {
            row = int.Parse(text);
            row = row - 1;
            column = isFirst ? 0 : 255;
            return;
        }

        // Text ending in a non-digit is read as a column name only, such as 'C' or 'AB'.
        if (text[text.Length - 1] < '0' || text[text.Length - 1] > '9')
        {
            column = DateConverter.ParseColumnName(text);
            row = isFirst ? 0 : 65535;
            return;
        }

        DateConverter.ParseCellName(text, out row, out column);
    }

    /// <summary>
    /// Strips one pair of enclosing single quotes from a sheet name and only then applies a
    /// replacement whose strings come from RecordTableEnumerator.Decode. Unquoted names come back
    /// unchanged.
    /// </summary>
    private string UnquoteSheetName(string name)
    {
        // A lone quote character passes both tests and makes Substring throw, since the length
        // becomes -1. An empty name throws on name[0].
        if (name[0] == '\'' && name[name.Length - 1] == '\'')
        {
            name = name.Substring(1, name.Length - 2);
            name = name.Replace(RecordTableEnumerator.Decode("", 3), RecordTableEnumerator.Decode("", 3));
        }
        return name;
    }
}
