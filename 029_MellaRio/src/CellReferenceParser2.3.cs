using System;
using System.Text;
using System.Collections;

internal partial class CellReferenceParser2
{
    /// <summary>
    /// Writes a four-byte cell operand at offset: two bytes of row, one byte of column, then a
    /// flags byte. When IsLocked() is true, each coordinate that is not absolute is stored relative
    /// to a base. Rows use firstColumn as their base and columns use firstRow, and negative offsets
    /// wrap.
    /// </summary>
    internal void WriteRelativeCell(byte[] buffer, int offset, int row, int column, bool rowAbsolute, bool columnAbsolute)
    {
        // When not locked, or the row is absolute, the row is copied as is. These are the first
        // two bytes of BitConverter's output, which hold the low 16 bits on a little-endian
        // machine.
        if (!IsLocked() || rowAbsolute)
        {
            Array.Copy(BitConverter.GetBytes(row), 0, buffer, offset, 2);
        }
        else if (row < firstColumn)
        {
            // A row above the base wraps modulo 65536. With firstColumn 10 and row 3: 65535 - 10 +
            // 3 + 1 = 65529. With row 12, the else branch stores 2.
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - firstColumn + row + 1)), 0, buffer, offset, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)(row - firstColumn)), 0, buffer, offset, 2);
        }
        if (!IsLocked() || columnAbsolute)
        {
            buffer[offset + 2] = (byte)column;
        }
        else if (column < firstRow)
        {
            // Columns wrap modulo 256 in the same way. With firstRow 5 and column 2: 255 - 5 + 2 +
            // 1 = 253.
            buffer[offset + 2] = (byte)(255 - firstRow + column + 1);
        }
        else
        {
            buffer[offset + 2] = (byte)(column - firstRow);
        }
        // The flags are ORed into whatever the byte already holds: 64 marks a relative column and
        // 128 a relative row. Both bits are set when neither is absolute.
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
    /// Chooses an encoding from the colon and '!' layout of the node's label and returns the bytes
    /// of the chosen encoder.
    /// </summary>
    private byte[] EncodeReference(SpreadsheetNode node, ValueKind2 kind)
    {
        int colon = node.Label().IndexOf(':');
        if (colon == -1)
        {
            // A label with no colon is a single reference, handled by the three-argument overload.
            return EncodeReference(node, node.Label(), kind);
        }
        int lastColon = node.Label().LastIndexOf(':');
        // If the first colon is followed by a backslash, the last colon is used as the split point
        // instead. The label is then handled as if it held a single colon.
        if (colon != node.Label().Length - 1 && node.Label()[colon + 1] == '\\')
        {
            colon = lastColon;
        }
        int sheetMark = node.Label().LastIndexOf('!');
        if (colon == lastColon)
        {
            string first = node.Label().Substring(0, colon);
            // TrimEnd with an empty array trims trailing whitespace from the second half.
            string second = node.Label().Substring(colon + 1).TrimEnd(new char[0]);
            sheetMark = first.LastIndexOf('!');
            if (sheetMark != -1)
            {
                // Only a '!' in the part before the colon sends the label to EncodeFormulaRecord.
                // A '!' that appears only after the colon still goes to EncodeRange.
                return EncodeFormulaRecord(node, first, second, sheetMark, kind);
            }
            return EncodeRange(node, first, second, kind);
        }
        if (sheetMark != -1)
        {
            // Several colons plus a '!' anywhere in the label are cut into four substrings. The
            // cuts are the first colon, the last '!' and the last colon, and all four are passed
            // to EncodeRangeRecord.
            string startSheet = node.Label().Substring(0, colon);
            string startCell = node.Label().Substring(colon + 1, sheetMark - colon - 1);
            string endSheet = node.Label().Substring(sheetMark + 1, lastColon - sheetMark - 1);
            string endCell = node.Label().Substring(lastColon + 1);
            return EncodeRangeRecord(node, startSheet, startCell, endSheet, endCell, kind);
        }
        // With several colons and no '!', parts are paired off. For "A1:B2:C3", A1:B2 becomes a
        // range and C3 a single reference.
        string[] parts = node.Label().Split(new char[1] { ':' });
        ArrayList pieces = new ArrayList();
        int length = 0;
        for (int i = 0; i < parts.Length; i += 2)
        {
            byte[] piece;
            if (i + 1 < parts.Length)
            {
                piece = EncodeRange(node, parts[i], parts[i + 1], kind);
            }
            else
            {
                piece = EncodeReference(node, parts[i], kind);
            }
            pieces.Add(piece);
            length += piece.Length;
            // Each piece after the first adds one separator byte. In the example, length is the
            // range bytes plus the C3 bytes plus 1.
            if (i != 0)
            {
                length++;
            }
        }
        byte[] array = new byte[length];
        int position = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            byte[] piece = (byte[])pieces[i];
            Array.Copy(piece, 0, array, position, piece.Length);
            position += piece.Length;
            if (i != 0)
            {
                // The separator byte 17 is written after each piece except the first, so the first
                // two pieces are adjacent.
                array[position++] = 17;
            }
        }
        return array;
    }

    /// <summary>
    /// Encodes a two-cell area into a nine-byte record. Byte 0 is the kind byte. Bytes 1–2 hold the
    /// start row and bytes 3–4 the end row. Byte 5 holds the start column and byte 6 its flags.
    /// Byte 7 holds the end column and byte 8 its flags.
    /// </summary>
    internal byte[] EncodeRange(SpreadsheetNode node, string startCell, string endCell, ValueKind2 kind)
    {
        byte[] array = new byte[9];
        bool startRowAbsolute = false;
        bool startColumnAbsolute = false;
        bool startIsFullRow = false;
        bool startIsFullColumn = false;
        bool endRowAbsolute = false;
        bool endColumnAbsolute = false;
        bool endIsFullRow = false;
        bool endIsFullColumn = false;
        try
        {
            int startRow;
            int startColumn;
            int endRow;
            int endColumn;
            bool startParsed = TryParseCellReference(startCell, out startRow, out startColumn, true, ref startRowAbsolute, ref startColumnAbsolute, ref startIsFullRow, ref startIsFullColumn);
            bool endParsed = TryParseCellReference(endCell, out endRow, out endColumn, true, ref endRowAbsolute, ref endColumnAbsolute, ref endIsFullRow, ref endIsFullColumn);
            // The fallback runs when either cell fails to parse, or when one end is a whole row or
            // column and the other is not.
            if (!startParsed || !endParsed || startIsFullRow != endIsFullRow || startIsFullColumn != endIsFullColumn)
            {
                if (kind != ValueKind2.Array)
                {
                    kind = ValueKind2.Reference;
                }
                // The node's label and payload are overwritten here. Afterwards the node holds
                // endCell as its label, and each half is encoded separately and followed by one 17
                // byte.
                node.Label(startCell);
                node.Payload(null);
                byte[] first = EncodeReference(node, node.Label(), kind);
                node.Label(endCell);
                node.Payload(null);
                byte[] second = EncodeReference(node, node.Label(), kind);
                byte[] combined = new byte[first.Length + second.Length + 1];
                Array.Copy(first, 0, combined, 0, first.Length);
                Array.Copy(second, 0, combined, first.Length, second.Length);
                combined[combined.Length - 1] = 17;
                return combined;
            }
            if (startIsFullRow)
            {
                if (!IsLocked() || startRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(startRow), 0, array, 1, 2);
                }
                else if (startRow < firstColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - firstColumn + startRow + 1)), 0, array, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(startRow - firstColumn)), 0, array, 1, 2);
                }
                // For a whole-row start, byte 7 is set to 255 as the end column. Byte 5 stays 0,
                // because the end branch writes only the end row.
                array[7] = byte.MaxValue;
                if (!startRowAbsolute)
                {
                    array[6] |= 128;
                }
            }
            else if (startIsFullColumn)
            {
                // For a whole-column start, bytes 3–4 are set to 0xFFFF as the end row. The end
                // branch then writes only byte 7.
                array[3] = byte.MaxValue;
                array[4] = byte.MaxValue;
                if (!IsLocked() || startColumnAbsolute)
                {
                    array[5] = (byte)startColumn;
                }
                else if (startColumn < firstRow)
                {
                    array[5] = (byte)(255 - firstRow + startColumn + 1);
                }
                else
                {
                    array[5] = (byte)(startColumn - firstRow);
                }
                if (!startColumnAbsolute)
                {
                    array[6] |= 64;
                }
            }
            else
            {
                if (!IsLocked() || startRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(startRow), 0, array, 1, 2);
                }
                else if (startRow < firstColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - firstColumn + startRow + 1)), 0, array, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(startRow - firstColumn)), 0, array, 1, 2);
                }
                if (!IsLocked() || startColumnAbsolute)
                {
                    array[5] = (byte)startColumn;
                }
                else if (startColumn < firstRow)
                {
                    array[5] = (byte)(255 - firstRow + startColumn + 1);
                }
                else
                {
                    array[5] = (byte)(startColumn - firstRow);
                }
                if (!startRowAbsolute)
                {
                    array[6] |= 128;
                }
                if (!startColumnAbsolute)
                {
                    array[6] |= 64;
                }
            }
            if (endIsFullRow)
            {
                if (!IsLocked() || endRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(endRow), 0, array, 3, 2);
                }
                else if (endRow < firstColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - firstColumn + endRow + 1)), 0, array, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(endRow - firstColumn)), 0, array, 3, 2);
                }
                if (!endRowAbsolute)
                {
                    array[8] |= 128;
                }
            }
            else if (endIsFullColumn)
            {
                if (!IsLocked() || endColumnAbsolute)
                {
                    array[7] = (byte)endColumn;
                }
                else if (endColumn < firstRow)
                {
                    array[7] = (byte)(255 - firstRow + endColumn + 1);
                }
                else
                {
                    array[7] = (byte)(endColumn - firstRow);
                }
                if (!endColumnAbsolute)
                {
                    array[8] |= 64;
                }
            }
            else
            {
                if (!IsLocked() || endRowAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(endRow), 0, array, 3, 2);
                }
                else if (endRow < firstColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - firstColumn + endRow + 1)), 0, array, 3, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(endRow - firstColumn)), 0, array, 3, 2);
                }
                if (!IsLocked() || endColumnAbsolute)
                {
                    array[7] = (byte)endColumn;
                }
                else if (endColumn < firstRow)
                {
                    array[7] = (byte)(255 - firstRow + endColumn + 1);
                }
                else
                {
                    array[7] = (byte)(endColumn - firstRow);
                }
                if (!endRowAbsolute)
                {
                    array[8] |= 128;
                }
                if (!endColumnAbsolute)
                {
                    array[8] |= 64;
                }
            }
        }
        catch (Exception)
        {
            // Any exception inside the try block is rethrown as FormulaException3 with
            // InvalidReference and the errorMessage field. This includes exceptions from the
            // fallback's nested encoding.
            throw new FormulaException3(ErrorCode.InvalidReference, errorMessage);
        }
        // When locked, an end cell with any non-absolute part gets kind byte 45 whatever kind was
        // asked for. Otherwise the switch picks the byte, and a kind outside the three cases
        // leaves byte 0 as 0.
        if (IsLocked() && (!endColumnAbsolute || !endRowAbsolute))
        {
            array[0] = 45;
            return array;
        }
        switch (kind)
        {
            case ValueKind2.Reference:
                array[0] = 37;
                break;
            case ValueKind2.Value:
                array[0] = 69;
                break;
            case ValueKind2.Array:
                array[0] = 101;
                break;
        }
        return array;
    }

    /// <summary>
    /// Only an uppercase A–Z first character counts as a column letter. Anything else is sent to
    /// int.Parse, which throws on non-digit text. An empty address throws on the index.
    /// </summary>
    private void ParseCellAddress(string address, out int row, out int column, bool isStart)
    {
        if (address[0] < 'A' || address[0] > 'Z')
        {
            // A bare row number is one-based and becomes zero-based, so "5" gives row 4. The
            // column becomes 0 for the start of a range or 255 for its end.
            row = int.Parse(address);
            row--;
            if (!isStart)
            {
                column = 255;
            }
            else
            {
                column = 0;
            }
        }
        else if (address[address.Length - 1] < '0' || address[address.Length - 1] > '9')
        {
            // Column letters without a trailing digit span every row: row 0 at the start and 65535
            // at the end.
            column = DateConverter.GetColumnIndex(address);
            if (!isStart)
            {
                row = 65535;
            }
            else
            {
                row = 0;
            }
        }
        else
        {
            // A letter start together with a digit end is treated as a full cell name.
            DateConverter.ParseCellName(address, out row, out column);
        }
    }

    /// <summary>
    /// Strips one pair of enclosing single quotes when both the first and the last character are
    /// quotes. Names without that pair are returned unchanged. A one-character "'" passes both
    /// checks and makes Substring throw.
    /// </summary>
    private string UnquoteSheetName(string name)
    {
        if (name[0] == '\'')
        {
            if (name[name.Length - 1] == '\'')
            {
                // After the quotes are removed, the inner text goes through a Replace whose two
                // arguments both come from CellsColor.b.
                name = name.Substring(1, name.Length - 2).Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\u061bܝޟހޡ", 14), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\u073d܏", 14));
            }
        }
        return name;
    }
}
