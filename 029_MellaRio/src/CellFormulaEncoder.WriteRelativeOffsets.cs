/*
 * Turns textual cell references and ranges into byte sequences. ParseReference reads the colons
 * and the '!' in a node's name and sends the text to the single-reference, area, sheet-area or
 * multi-sheet encoder; chained ranges are joined with a separator byte of 17. EncodeArea and
 * WriteRelativeOffsets share one coordinate rule. Absolute coordinates, or any coordinate when
 * IsVolatile is false, are written as they are. Relative coordinates under IsVolatile are written
 * as wrapped differences from MaxColumn (rows) and Length (columns), with bit 128 marking a
 * relative row and bit 64 a relative column. The helpers parse A1-style addresses with defaults
 * for whole rows or columns, and strip quotes from sheet names.
 */
using System;
using System.Collections;

internal partial class CellFormulaEncoder
{
    /// <summary>
    /// Writes four bytes at offset: two row bytes, one column byte, then a flag byte. The buffer
    /// needs at least offset + 4 bytes. The flags are only ORed into buffer[offset + 3] and never
    /// cleared, so that byte must arrive zeroed or holding bits that should stay.
    /// </summary>
    internal void WriteRelativeOffsets(byte[] buffer, int offset, int row, int column, bool rowAbsolute, bool columnAbsolute)
    {
        if (!this.IsVolatile || rowAbsolute)
        {
            // BitConverter.GetBytes(int) gives the bytes in machine order, so on a little-endian
            // machine the first two bytes are the low 16 bits; any higher row bits are dropped.
            Array.Copy(BitConverter.GetBytes(row), 0, buffer, offset, 2);
        }
        else if (row >= this.MaxColumn)
        {
            Array.Copy(BitConverter.GetBytes((ushort)(row - this.MaxColumn)), 0, buffer, offset, 2);
        }
        else
        {
            // The row lies before the base, so the negative difference is stored in 16-bit two's
            // complement. For example, with MaxColumn 10 and row 7 the value is 65535 - 10 + 7 + 1
            // = 65533, which is -3 as a 16-bit number.
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.MaxColumn + row + 1)), 0, buffer, offset, 2);
        }
        if (!this.IsVolatile || columnAbsolute)
        {
            // The byte cast keeps only the low 8 bits, so a column of 256 or more wraps.
            buffer[offset + 2] = (byte)column;
        }
        else if (column >= this.Length)
        {
            buffer[offset + 2] = (byte)(column - this.Length);
        }
        else
        {
            // This is the same wrap in 8 bits. For example, with Length 5 and column 3 the value
            // is 255 - 5 + 3 + 1 = 254, which is -2 as a byte.
            buffer[offset + 2] = (byte)(255 - this.Length + column + 1);
        }
        if (!columnAbsolute)
        {
            buffer[offset + 3] |= 64;
        }
        if (!rowAbsolute)
        {
            buffer[offset + 3] |= 128;
        }
    }

    /// <summary>
    /// Chooses an encoder from the number of colons in the node's name and from where its '!' sits.
    /// </summary>
    private byte[] ParseReference(DocumentNode node, OperandKind kind)
    {
        int colon = node.Name().IndexOf(':');
        if (colon == -1)
        {
            return this.EncodeReference(node, node.Name(), kind);
        }
        int lastColon = node.Name().LastIndexOf(':');
        // The length check keeps colon + 1 inside the string. When the first colon is directly
        // followed by a backslash, the split moves to the last colon, so a single split point is
        // assumed.
        if (colon != node.Name().Length - 1 && node.Name()[colon + 1] == '\\')
        {
            colon = lastColon;
        }
        int bang = node.Name().LastIndexOf('!');
        // With one split point, a '!' in the left part means the start is qualified by a sheet
        // name.
        if (colon == lastColon)
        {
            string left = node.Name().Substring(0, colon);
            // Only the right part is trimmed, and only at its end.
            string right = node.Name().Substring(colon + 1).TrimEnd();
            int sheetEnd = left.LastIndexOf('!');
            if (sheetEnd != -1)
            {
                return this.EncodeSheetArea(node, left, right, sheetEnd, kind);
            }
            return this.EncodeArea(node, left, right, kind);
        }
        // Several colons plus a '!' are read as firstSheet:lastSheet!start:end. For example,
        // "S1:S3!A1:B2" gives "S1", "S3", "A1" and "B2". The '!' must come after the first colon,
        // or the length passed to Substring is negative and the call throws.
        if (bang != -1)
        {
            string firstSheet = node.Name().Substring(0, colon);
            string lastSheet = node.Name().Substring(colon + 1, bang - colon - 1);
            string start = node.Name().Substring(bang + 1, lastColon - bang - 1);
            string end = node.Name().Substring(lastColon + 1);
            return this.WriteRangeRecord(node, firstSheet, lastSheet, start, end, kind);
        }
        // Without a '!', the parts are paired into areas and an odd last part becomes a single
        // reference. For example, "A1:B2:C3" gives area(A1,B2) followed by reference(C3).
        string[] parts = node.Name().Split(new char[] { ':' });
        ArrayList pieces = new ArrayList();
        int total = 0;
        for (int i = 0; i < parts.Length; i += 2)
        {
            byte[] piece;
            if (i + 1 < parts.Length)
            {
                piece = this.EncodeArea(node, parts[i], parts[i + 1], kind);
            }
            else
            {
                piece = this.EncodeReference(node, parts[i], kind);
            }
            pieces.Add(piece);
            total += piece.Length;
            // Each piece after the first adds one separator byte. This loop and the copy loop
            // below must agree on that count, or the result array has the wrong size.
            if (i != 0)
            {
                total++;
            }
        }
        byte[] result = new byte[total];
        int position = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            byte[] piece = (byte[])pieces[i];
            Array.Copy(piece, 0, result, position, piece.Length);
            position += piece.Length;
            if (i != 0)
            {
                // The separator goes after each piece except the first. Three pieces come out as
                // p0 p1 17 p2 17.
                result[position++] = 17;
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a 9-byte area: byte 0 is the token, bytes 1-2 the first row, 3-4 the second row, 5
    /// the first column, 6 the first flags, 7 the second column and 8 the second flags.
    /// </summary>
    internal byte[] EncodeArea(DocumentNode node, string first, string second, OperandKind kind)
    {
        byte[] array = new byte[9];
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool wholeRow = false;
        bool wholeColumn = false;
        bool rowAbsolute2 = false;
        bool columnAbsolute2 = false;
        bool wholeRow2 = false;
        bool wholeColumn2 = false;
        try
        {
            int row;
            int column;
            int row2;
            int column2;
            bool parsed = TryParseCellReference(first, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
            bool parsed2 = TryParseCellReference(second, out row2, out column2, true, ref rowAbsolute2, ref columnAbsolute2, ref wholeRow2, ref wholeColumn2);
            // If either endpoint fails to parse, or the two disagree on being a whole row or a
            // whole column, each endpoint is encoded as its own reference and the pair is followed
            // by 17.
            if (!parsed || !parsed2 || wholeRow != wholeRow2 || wholeColumn != wholeColumn2)
            {
                if (kind != OperandKind.Array)
                {
                    kind = OperandKind.Reference;
                }
                // The node's name and payload are overwritten and not restored. On return the
                // node's name is the second endpoint.
                node.Name(first);
                node.Payload(null);
                byte[] array2 = this.EncodeReference(node, node.Name(), kind);
                node.Name(second);
                node.Payload(null);
                byte[] array3 = this.EncodeReference(node, node.Name(), kind);
                array = new byte[array2.Length + array3.Length + 1];
                Array.Copy(array2, 0, array, 0, array2.Length);
                Array.Copy(array3, 0, array, array2.Length, array3.Length);
                array[array.Length - 1] = 17;
                return array;
            }

            // For a whole-row area, byte 5 stays 0 and byte 7 is set to 255, so the area covers
            // columns 0 to 255. The second-endpoint block below never writes byte 7 in this case.
            if (wholeRow)
            {
                if (!this.IsVolatile || rowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(row), 0, array, 1, 2);
                }
                else if (row >= this.MaxColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(row - this.MaxColumn)), 0, array, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.MaxColumn + row + 1)), 0, array, 1, 2);
                }
                array[7] = 255;
                if (!rowAbsolute)
                {
                    array[6] |= 128;
                }
            }
            else if (wholeColumn)
            {
                // For a whole-column area, bytes 3-4 are preset to 65535 and bytes 1-2 stay 0, so
                // the area covers every row. The second-endpoint block leaves those filler bytes
                // alone.
                array[3] = 255;
                array[4] = 255;
                if (!this.IsVolatile || columnAbsolute)
                {
                    array[5] = (byte)column;
                }
                else if (column >= this.Length)
                {
                    array[5] = (byte)(column - this.Length);
                }
                else
                {
                    array[5] = (byte)(255 - this.Length + column + 1);
                }
                if (!columnAbsolute)
                {
                    array[6] |= 64;
                }
            }
            else
            {
                if (!this.IsVolatile || rowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(row), 0, array, 1, 2);
                }
                else if (row >= this.MaxColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(row - this.MaxColumn)), 0, array, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.MaxColumn + row + 1)), 0, array, 1, 2);
                }
                if (!this.IsVolatile || columnAbsolute)
                {
                    array[5] = (byte)column;
                }
                else if (column >= this.Length)
                {
                    array[5] = (byte)(column - this.Length);
                }
                else
                {
                    array[5] = (byte)(255 - this.Length + column + 1);
                }
                if (!rowAbsolute)
                {
                    array[6] |= 128;
                }
                if (!columnAbsolute)
                {
                    array[6] |= 64;
                }
            }

            // wholeRow2 and wholeColumn2 match the first endpoint here because of the check above,
            // so the same branch shape is taken for both endpoints.
            if (wholeRow2)
            {
                if (!this.IsVolatile || rowAbsolute2)
                {
                    Array.Copy(BitConverter.GetBytes(row2), 0, array, 3, 2);
                }
                else if (row2 >= this.MaxColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(row2 - this.MaxColumn)), 0, array, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.MaxColumn + row2 + 1)), 0, array, 3, 2);
                }
                if (!rowAbsolute2)
                {
                    array[8] |= 128;
                }
            }
            else if (wholeColumn2)
            {
                if (!this.IsVolatile || columnAbsolute2)
                {
                    array[7] = (byte)column2;
                }
                else if (column2 >= this.Length)
                {
                    array[7] = (byte)(column2 - this.Length);
                }
                else
                {
                    array[7] = (byte)(255 - this.Length + column2 + 1);
                }
                if (!columnAbsolute2)
                {
                    array[8] |= 64;
                }
            }
            else
            {
                if (!this.IsVolatile || rowAbsolute2)
                {
                    Array.Copy(BitConverter.GetBytes(row2), 0, array, 3, 2);
                }
                else if (row2 >= this.MaxColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(row2 - this.MaxColumn)), 0, array, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.MaxColumn + row2 + 1)), 0, array, 3, 2);
                }
                if (!this.IsVolatile || columnAbsolute2)
                {
                    array[7] = (byte)column2;
                }
                else if (column2 >= this.Length)
                {
                    array[7] = (byte)(column2 - this.Length);
                }
                else
                {
                    array[7] = (byte)(255 - this.Length + column2 + 1);
                }
                if (!rowAbsolute2)
                {
                    array[8] |= 128;
                }
                if (!columnAbsolute2)
                {
                    array[8] |= 64;
                }
            }
        }
        catch (Exception)
        {
            // Any exception in the try block becomes a CriteriaException with InvalidReference,
            // and the original exception is not kept. This includes exceptions from the fallback
            // EncodeReference calls.
            throw new CriteriaException(StatusCode.InvalidReference, DefaultText);
        }

        // Only the second endpoint's flags decide the token here. If kind is none of the three
        // listed values, byte 0 stays 0.
        if (this.IsVolatile && (!columnAbsolute2 || !rowAbsolute2))
        {
            array[0] = 45;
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
    /// Parses one endpoint. Text that is only a row or only a column is widened to the start or end
    /// of the other axis, depending on isStart.
    /// </summary>
    private void ParseCellAddress(string text, out int row, out int column, bool isStart)
    {
        if (text[0] < 'A' || text[0] > 'Z')
        {
            // Row numbers in the text start at 1, so "5" gives row 4. Text that does not start
            // with an uppercase letter must be a plain integer or int.Parse throws. Empty text
            // throws at text[0].
            row = int.Parse(text);
            row = row - 1;
            if (isStart)
            {
                column = 0;
            }
            else
            {
                column = 255;
            }
            return;
        }
        if (text[text.Length - 1] >= '0' && text[text.Length - 1] <= '9')
        {
            FormatDetector.ParseCellAddress(text, out row, out column);
            return;
        }
        // Text made of letters only gives a column index, and the row becomes 0 or 65535.
        column = FormatDetector.ColumnLettersToIndex(text);
        if (isStart)
        {
            row = 0;
        }
        else
        {
            row = 65535;
        }
    }

    private string UnquoteSheetName(string name)
    {
        // Only a name with a quote at both ends is changed. An empty name throws at name[0].
        bool flag = name[0] == '\'' && name[name.Length - 1] == '\'';
        if (flag)
        {
            name = name.Substring(1, name.Length - 2);
            // Doubled quotes inside the name are collapsed, so "'It''s'" becomes "It's".
            name = name.Replace("''", "'");
        }
        return name;
    }
}
