/*
 * Turns parsed formula pieces into byte tokens: sheet-qualified ranges become 11-byte records,
 * function-call nodes get 3- or 4-byte payloads, and add-in names become 7-byte external-name
 * tokens. Each method picks its leading code byte from the requested ValueKind2. Ranges and add-in
 * names read the link collection from NameLookup.fem() and get extern indexes from
 * NameLookup.ffa(). When IsLocked is set, relative coordinates are stored as offsets from the
 * firstColumn and firstRow fields. WriteStringCell can add links and names to NameLookup, so later
 * lookups see those entries.
 */
#pragma warning disable CS8981
#pragma warning disable CS1591

using System;

internal partial class CellReferenceParser2
{
    /// <summary>
    /// Builds one record for the range firstCell:lastCell, where firstCell holds the sheet name
    /// before separatorIndex. Layout: byte 0 kind code, 1-2 extern index, 3-4 first row, 5-6 last
    /// row, 7 first column, 8 first-cell flags, 9 last column, 10 last-cell flags. Flag bit 128
    /// marks a relative row and bit 64 a relative column. Unset kinds leave byte 0 at zero.
    /// </summary>
    private byte[] EncodeFormulaRecord(SpreadsheetNode node, string firstCell, string lastCell, int separatorIndex, ValueKind2 valueKind)
    {
        // If lastCell contains the marker character, each side is encoded as its own Reference and
        // the two are joined. A final byte 17 follows them, and valueKind is ignored on this path.
        if (lastCell.IndexOf("\u0046") != -1)
        {
            byte[] firstBytes = EncodeReference(node, firstCell, ValueKind2.Reference);
            byte[] lastBytes = EncodeReference(node, lastCell, ValueKind2.Reference);
            byte[] joined = new byte[firstBytes.Length + lastBytes.Length + 1];
            System.Array.Copy(firstBytes, joined, firstBytes.Length);
            System.Array.Copy(lastBytes, 0, joined, firstBytes.Length, lastBytes.Length);
            joined[joined.Length - 1] = 17;
            return joined;
        }

        // Stays 0 unless a link with IsSelf is found, and then takes the first such link's
        // position. It is used only when the sheet name does not resolve.
        int sheetIndex = 0;
        if (NameLookup.fem() != null && NameLookup.fem().Count != 0)
        {
            for (int index = 0; index < NameLookup.fem().Count; index++)
            {
                ExternalLink link = NameLookup.fem().GetItem(index);
                if (link.IsSelf)
                {
                    sheetIndex = index;
                    break;
                }
            }
        }

        byte[] record;
        try
        {
            string sheetName = firstCell.Substring(0, separatorIndex);
            sheetName = UnquoteSheetName(sheetName);
            // Only element 0 of the result is used; -1 there means no match, so the index falls
            // back to the one ffa().wut gives for sheetIndex.
            int[] indexes = ValueConverter.lhn(NameLookup, sheetName);
            int externIndex = indexes[0];
            if (externIndex == -1)
            {
                externIndex = NameLookup.ffa().wut(sheetIndex, -1);
            }

            record = new byte[11];
            // Bytes 1-2 hold the extern index as a ushort; the row, column and flag bytes start at
            // zero.
            System.Array.Copy(System.BitConverter.GetBytes((ushort)externIndex), 0, record, 1, 2);
            firstCell = firstCell.Substring(separatorIndex + 1);

            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool wholeRow = false;
            bool wholeColumn = false;
            int row;
            int column;
            try
            {
                // The bool refs must start false, because the second parse reads the same
                // variables and they are reset before it.
                TryParseCellReference(firstCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                if (wholeRow)
                {
                    // Absolute rows, or any row when unlocked, are stored as-is. Otherwise the row
                    // becomes a 16-bit offset from firstColumn that wraps below zero: firstColumn
                    // 10 and row 7 give 65535-10+7+1 = 65533, the 16-bit form of -3.
                    if (!IsLocked || rowAbsolute)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes(row), 0, record, 3, 2);
                    }
                    else if (row < firstColumn)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - firstColumn + row + 1)), 0, record, 3, 2);
                    }
                    else
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(row - firstColumn)), 0, record, 3, 2);
                    }

                    // A whole-row reference sets the last-column byte to 255 here. The second
                    // cell's whole-row branch never writes byte 9, so the 255 stays, and the first
                    // column byte stays 0.
                    record[9] = 255;
                    if (!rowAbsolute)
                    {
                        record[8] |= 128;
                    }
                }
                else if (wholeColumn)
                {
                    // A whole-column reference sets the last-row bytes 5-6 to 255, and the second
                    // cell's whole-column branch leaves them alone. Bytes 3-4 stay 0.
                    record[5] = 255;
                    record[6] = 255;
                    if (!IsLocked || columnAbsolute)
                    {
                        record[7] = (byte)column;
                    }
                    else if (column < firstRow)
                    {
                        // Column offsets wrap in one byte: firstRow 5 and column 2 give 255-5+2+1
                        // = 253, the byte form of -3.
                        record[7] = (byte)(255 - firstRow + column + 1);
                    }
                    else
                    {
                        record[7] = (byte)(column - firstRow);
                    }

                    if (!columnAbsolute)
                    {
                        record[8] |= 64;
                    }
                }
                else
                {
                    if (!IsLocked || rowAbsolute)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes(row), 0, record, 3, 2);
                    }
                    else if (row < firstColumn)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - firstColumn + row + 1)), 0, record, 3, 2);
                    }
                    else
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(row - firstColumn)), 0, record, 3, 2);
                    }

                    if (!IsLocked || columnAbsolute)
                    {
                        record[7] = (byte)column;
                    }
                    else if (column < firstRow)
                    {
                        record[7] = (byte)(255 - firstRow + column + 1);
                    }
                    else
                    {
                        record[7] = (byte)(column - firstRow);
                    }

                    if (!rowAbsolute)
                    {
                        record[8] |= 128;
                    }

                    if (!columnAbsolute)
                    {
                        record[8] |= 64;
                    }
                }

                // The first cell's shape is kept before the flags are reset, so both ends can be
                // checked to be of the same kind.
                bool firstWholeRow = wholeRow;
                bool firstWholeColumn = wholeColumn;
                rowAbsolute = false;
                columnAbsolute = false;
                wholeRow = false;
                wholeColumn = false;
                // lastCell has no sheet prefix to strip; it is parsed as given.
                TryParseCellReference(lastCell, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                // A whole-row end mixed with a whole-column or single-cell end, or any other
                // mismatch, is rejected.
                if (firstWholeRow != wholeRow || firstWholeColumn != wholeColumn)
                {
                    throw new FormulaException3(ErrorCode.InvalidFormula, "\u0049\u006e\u0076\u0061\u006c\u0069\u0064\u0020\u0066\u006f\u0072\u006d\u0061\u0074\u0020\u0066\u006f\u0072\u0020\u0063\u0065\u006c\u006c\u0073\u0020\u0063\u006f\u006c\u006f\u0072\u0052\u0061\u006e\u0067\u0065");
                }

                // Fills the last-cell slots (bytes 5-6 row, 9 column, 10 flags) with the same
                // rules used for the first cell.
                if (wholeRow)
                {
                    if (!IsLocked || rowAbsolute)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes(row), 0, record, 5, 2);
                    }
                    else if (row < firstColumn)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - firstColumn + row + 1)), 0, record, 5, 2);
                    }
                    else
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(row - firstColumn)), 0, record, 5, 2);
                    }

                    if (!rowAbsolute)
                    {
                        record[10] |= 128;
                    }
                }
                else if (wholeColumn)
                {
                    if (!IsLocked || columnAbsolute)
                    {
                        record[9] = (byte)column;
                    }
                    else if (column < firstRow)
                    {
                        record[9] = (byte)(255 - firstRow + column + 1);
                    }
                    else
                    {
                        record[9] = (byte)(column - firstRow);
                    }

                    if (!columnAbsolute)
                    {
                        record[10] |= 64;
                    }
                }
                else
                {
                    if (!IsLocked || rowAbsolute)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes(row), 0, record, 5, 2);
                    }
                    else if (row < firstColumn)
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(65535 - firstColumn + row + 1)), 0, record, 5, 2);
                    }
                    else
                    {
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(row - firstColumn)), 0, record, 5, 2);
                    }

                    if (!IsLocked || columnAbsolute)
                    {
                        record[9] = (byte)column;
                    }
                    else if (column < firstRow)
                    {
                        record[9] = (byte)(255 - firstRow + column + 1);
                    }
                    else
                    {
                        record[9] = (byte)(column - firstRow);
                    }

                    if (!rowAbsolute)
                    {
                        record[10] |= 128;
                    }

                    if (!columnAbsolute)
                    {
                        record[10] |= 64;
                    }
                }
            }
            catch (System.Exception)
            {
                throw new FormulaException3(ErrorCode.InvalidFormula, errorMessage);
            }

            // The three kind codes step by 32 from Reference to Value to Array.
            switch (valueKind)
            {
                case ValueKind2.Reference:
                    record[0] = 59;
                    break;
                case ValueKind2.Value:
                    record[0] = 91;
                    break;
                case ValueKind2.Array:
                    record[0] = 123;
                    break;
            }
        }
        catch (System.Exception)
        {
            throw new FormulaException3(ErrorCode.InvalidFormula, errorMessage);
        }

        return record;
    }

    /// <summary>
    /// With no children, the payload is 25, 16, 0, 0. Otherwise it is a code (98 for Array, 66 for
    /// other kinds), the child count, and a 4.
    /// </summary>
    private ValueKind2[] WriteTokenHeader(SpreadsheetNode node, ValueKind2 valueKind)
    {
        if (node.Children() == null || node.Children().Count == 0)
        {
            node.Payload(new byte[4]);
            node.Payload()[0] = 25;
            node.Payload()[1] = 16;
        }
        else if (node.Children().Count > 255)
        {
            throw new FormulaException3(ErrorCode.InvalidFormula, errorMessage);
        }
        else
        {
            node.Payload(new byte[4]);
            if (valueKind != ValueKind2.Array)
            {
                node.Payload()[0] = 66;
            }
            else
            {
                node.Payload()[0] = 98;
            }

            node.Payload()[1] = (byte)node.Children().Count;
            node.Payload()[2] = 4;
        }

        // Every branch that returns gives back the same FunctionDef.RefParams array, whatever the
        // child count or valueKind.
        return FunctionDef.RefParams;
    }

    /// <summary>
    /// Writes a 4-byte payload: a kind code, then the child count in byte 1 (0 when there are no
    /// children), then index in bytes 2-3. The result comes from ValueConverter.lhn for that index
    /// and the flags.
    /// </summary>
    private ValueKind2[] WriteRowReference(SpreadsheetNode node, ushort index, ValueKind2 valueKind, ParseFlags flags)
    {
        node.Payload(new byte[4]);
        switch (valueKind)
        {
            case ValueKind2.Reference:
                node.Payload()[0] = 34;
                break;
            case ValueKind2.Value:
                node.Payload()[0] = 66;
                break;
            case ValueKind2.Array:
                node.Payload()[0] = 98;
                break;
        }

        if (node.Children() != null && node.Children().Count != 0)
        {
            node.Payload()[1] = (byte)node.Children().Count;
        }

        // The ushort index is copied in BitConverter byte order into bytes 2-3.
        System.Array.Copy(System.BitConverter.GetBytes(index), 0, node.Payload(), 2, 2);
        return ValueConverter.lhn((int)index, flags);
    }

    /// <summary>
    /// Writes a 3-byte payload: a kind code, then index in bytes 1-2. When IsLocked() is true, the
    /// code is always 33, whatever valueKind is.
    /// </summary>
    private ValueKind2[] WriteColumnReference(SpreadsheetNode node, ushort index, ValueKind2 valueKind, ParseFlags flags)
    {
        node.Payload(new byte[3]);
        if (IsLocked())
        {
            node.Payload()[0] = 33;
        }
        else
        {
            switch (valueKind)
            {
                case ValueKind2.Reference:
                    node.Payload()[0] = 33;
                    break;
                case ValueKind2.Value:
                    // For a Value request, the code becomes 97 only when ValueConverter.lhl
                    // reports Array for this index and the node has a parent. Otherwise it is 65.
                    if (ValueConverter.lhl((int)index, flags) == ValueKind2.Array && node.Parent() != null)
                    {
                        node.Payload()[0] = 97;
                    }
                    else
                    {
                        node.Payload()[0] = 65;
                    }

                    break;
                case ValueKind2.Array:
                    node.Payload()[0] = 97;
                    break;
            }
        }

        System.Array.Copy(System.BitConverter.GetBytes(index), 0, node.Payload(), 1, 2);
        return ValueConverter.lhn((int)index, flags);
    }

    /// <summary>
    /// Turns name into an external-name token tied to an add-in link, reusing or creating the link
    /// and the name entry as needed.
    /// </summary>
    private void WriteStringCell(SpreadsheetNode node, string name, ValueKind2 valueKind)
    {
        int linkIndex = -1;
        int externIndex = -1;
        int nameIndex = -1;
        ReferenceCollection links = NameLookup.fem();
        bool linkFound = false;
        bool nameFound = false;
        ExternalLink link = null;

        // After this loop, link points at the first IsAddIn entry if one exists. If none does, it
        // points at the last entry examined, but that value is not used because the else branch
        // replaces it.
        for (int index = 0; index < links.Count; index++)
        {
            link = links.GetItem(index);
            if (link.IsAddIn)
            {
                linkIndex = index;
                linkFound = true;
                break;
            }
        }

        if (linkFound)
        {
            // The 65534 pair is passed unchanged to ffa().wuu along with the add-in link's
            // position.
            externIndex = NameLookup.ffa().wuu(linkIndex, 65534, 65534);
            for (int position = 0; position < link.ExternalNames.Count; position++)
            {
                FormulaRecord existing = (FormulaRecord)link.ExternalNames()[position];
                // Names match without regard to case through ToUpper, so a name that differs only
                // in case reuses the existing entry.
                if (existing.SourceText.ToUpper() == name.ToUpper())
                {
                    // Name indexes are 1-based, so position 0 is written as 1.
                    nameIndex = position + 1;
                    nameFound = true;
                    break;
                }
            }

            if (!nameFound)
            {
                FormulaRecord added = new FormulaRecord(link);
                added.SetFormula(name, false);
                link.ExternalNames.Add(added);
                // The new name is appended, so its 1-based index equals the new count.
                nameIndex = link.ExternalNames.Count;
            }
        }
        else
        {
            // With no add-in link present, a new one is created with this name as its only entry
            // (index 1). It is appended to the collection, and its extern index is computed from
            // its last position.
            link = new ExternalLink();
            link.Kind = RecordKind.AddIn;
            FormulaRecord created = new FormulaRecord(link);
            created.SetFormula(name, false);
            link.ExternalNames.Add(created);
            nameIndex = 1;
            NameLookup.fem().Add(link);
            externIndex = NameLookup.ffa().wut((ushort)(NameLookup.fem().Count - 1), (ushort)65534, (ushort)65534);
        }

        // The token holds the code in byte 0, the extern index in bytes 1-2 and the name index in
        // bytes 3-4. Bytes 5-6 stay zero.
        byte[] token = new byte[7];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)externIndex), 0, token, 1, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)nameIndex), 0, token, 3, 2);
        switch (valueKind)
        {
            case ValueKind2.Reference:
                token[0] = 57;
                break;
            case ValueKind2.Value:
                token[0] = 89;
                break;
            case ValueKind2.Array:
                token[0] = 121;
                break;
        }

        // The node is re-tagged as ExternalName, and the token replaces any earlier payload.
        node.NodeKind(NodeKind3.ExternalName);
        node.Payload(token);
    }
}
