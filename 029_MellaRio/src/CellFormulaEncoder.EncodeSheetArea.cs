/*
 * Turns parsed formula pieces into the byte tokens stored on document nodes or returned to the
 * caller. EncodeSheetArea builds an 11-byte sheet-qualified area from a "sheet!first" and "last"
 * pair, using WriteAreaRow and WriteAreaColumn for each corner. The function and sum encoders
 * write fixed-size payloads whose first byte depends on the requested OperandKind.
 * EncodeExternalName looks up or registers a name in the context's link collection and points the
 * node at it. All of them read and, for external names, change the shared Context link and sheet
 * tables.
 */
using System;
using MellaRio.Core;

internal partial class CellFormulaEncoder
{
    private byte[] EncodeSheetArea(DocumentNode node, string first, string last, int separatorIndex, OperandKind kind)
    {
        int id = 6;
        // When the last endpoint contains this marker, each endpoint is encoded as a separate
        // reference and the two are joined instead of building one area token.
        if (last.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", id)) != -1)
        {
            byte[] firstBytes = EncodeReference(node, first, OperandKind.Reference);
            byte[] lastBytes = EncodeReference(node, last, OperandKind.Reference);
            // The result is the first reference's bytes, then the last reference's bytes, then one
            // trailing byte 17.
            byte[] result = new byte[firstBytes.Length + lastBytes.Length + 1];
            Array.Copy(firstBytes, result, firstBytes.Length);
            Array.Copy(lastBytes, 0, result, firstBytes.Length, lastBytes.Length);
            result[result.Length - 1] = 17;
            return result;
        }

        // Stays 0 when no link, or no file link, exists, so the fallback sheet lookup below then
        // uses the first link.
        int linkIndex = 0;
        if (Context.rgg() != null && Context.rgg().Count != 0)
        {
            for (int index = 0; index < Context.rgg().Count; index++)
            {
                Hyperlink3 link = Context.rgg().ahio(index);
                if (link.IsFileLink())
                {
                    linkIndex = index;
                    break;
                }
            }
        }

        try
        {
            // The sheet name is everything before separatorIndex in first, with quoting removed
            // before lookup.
            string sheetName = first.Substring(0, separatorIndex);
            sheetName = UnquoteSheetName(sheetName);
            int[] parsed = FormulaHelper.ParseReference(Context, sheetName);
            int sheetIndex = parsed[0];
            // A sheet that ParseReference cannot resolve is registered through the link found
            // above instead.
            if (sheetIndex == -1)
            {
                sheetIndex = Context.rgr().kly(linkIndex, -1);
            }

            // Layout: byte 0 kind, 1-2 sheet index, 3-4 first row, 5-6 last row, 7 first column, 8
            // first flags, 9 last column, 10 last flags. Bits 128 and 64 of a flags byte mark a
            // relative row and a relative column.
            byte[] data = new byte[11];
            Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
            first = first.Substring(separatorIndex + 1);

            bool rowAbsolute = false;
            bool columnAbsolute = false;
            bool wholeRows = false;
            bool wholeColumns = false;
            int row;
            int column;

            // Parsing also reports whether the endpoint names whole rows or whole columns, which
            // selects the branch below.
            TryParseCellReference(first, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRows, ref wholeColumns);
            // A whole-row area spans every column: the first column stays 0 and the last column is
            // set to 255.
            if (wholeRows)
            {
                WriteAreaRow(data, 3, row, rowAbsolute);
                data[9] = 255;
                if (!rowAbsolute)
                {
                    data[8] |= 128;
                }
            }
            else if (wholeColumns)
            {
                // A whole-column area spans every row: the last row bytes are 255,255 and the
                // first row stays 0.
                data[5] = 255;
                data[6] = 255;
                WriteAreaColumn(data, 7, column, columnAbsolute);
                if (!columnAbsolute)
                {
                    data[8] |= 64;
                }
            }
            else
            {
                WriteAreaRow(data, 3, row, rowAbsolute);
                WriteAreaColumn(data, 7, column, columnAbsolute);
                if (!rowAbsolute)
                {
                    data[8] |= 128;
                }
                if (!columnAbsolute)
                {
                    data[8] |= 64;
                }
            }

            // The first endpoint's shape is kept so the last endpoint can be checked against it
            // after the flags are reset.
            bool firstWholeRows = wholeRows;
            bool firstWholeColumns = wholeColumns;
            rowAbsolute = false;
            columnAbsolute = false;
            wholeRows = false;
            wholeColumns = false;
            TryParseCellReference(last, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRows, ref wholeColumns);
            // Mixing a whole-row end with a cell or whole-column end is rejected. The catch below
            // replaces this message with DefaultText.
            if (firstWholeRows != wholeRows || firstWholeColumns != wholeColumns)
            {
                throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", id));
            }

            if (wholeRows)
            {
                WriteAreaRow(data, 5, row, rowAbsolute);
                if (!rowAbsolute)
                {
                    data[10] |= 128;
                }
            }
            else if (wholeColumns)
            {
                WriteAreaColumn(data, 9, column, columnAbsolute);
                if (!columnAbsolute)
                {
                    data[10] |= 64;
                }
            }
            else
            {
                WriteAreaRow(data, 5, row, rowAbsolute);
                WriteAreaColumn(data, 9, column, columnAbsolute);
                if (!rowAbsolute)
                {
                    data[10] |= 128;
                }
                if (!columnAbsolute)
                {
                    data[10] |= 64;
                }
            }

            // Only byte 0 differs between the three operand kinds. Any other kind leaves it 0.
            switch (kind)
            {
                case OperandKind.Reference:
                    data[0] = 59;
                    break;
                case OperandKind.Value:
                    data[0] = 91;
                    break;
                case OperandKind.Array:
                    data[0] = 123;
                    break;
            }

            return data;
        }
        catch (Exception)
        {
            // Every failure inside the try becomes the same exception, including out-of-range
            // substrings and the mismatch error above.
            throw new CriteriaException(StatusCode.InvalidFormula, DefaultText);
        }
    }

    /// <summary>
    /// When IsVolatile is set and the row is relative, the row is stored as row minus MaxColumn,
    /// wrapped to 16 bits. For example, MaxColumn 10 and row 3 give 65535-10+3+1 = 65529, which is
    /// -7 as a 16-bit value.
    /// </summary>
    private void WriteAreaRow(byte[] data, int offset, int row, bool absolute)
    {
        if (!IsVolatile || absolute)
        {
            Array.Copy(BitConverter.GetBytes(row), 0, data, offset, 2);
        }
        else if (row < MaxColumn)
        {
            Array.Copy(BitConverter.GetBytes((ushort)(65535 - MaxColumn + row + 1)), 0, data, offset, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)(row - MaxColumn)), 0, data, offset, 2);
        }
    }

    /// <summary>
    /// This works like WriteAreaRow but on one byte with Length as the base. For example, Length 5
    /// and column 2 give 255-5+2+1 = 253, which is -3 as a byte.
    /// </summary>
    private void WriteAreaColumn(byte[] data, int offset, int column, bool absolute)
    {
        if (!IsVolatile || absolute)
        {
            data[offset] = (byte)column;
        }
        else if (column < Length)
        {
            data[offset] = (byte)(255 - Length + column + 1);
        }
        else
        {
            data[offset] = (byte)(column - Length);
        }
    }

    /// <summary>
    /// A node without children gets the 4-byte payload 25,16,0,0. Either way the result is
    /// RecordDefinition.UnsetKinds.
    /// </summary>
    private OperandKind[] EncodeSum(DocumentNode node, OperandKind kind)
    {
        if (node.Children() == null || node.Children().Count == 0)
        {
            node.Payload(new byte[4]);
            node.Payload()[0] = 25;
            node.Payload()[1] = 16;
            return RecordDefinition.UnsetKinds;
        }

        // The argument count has to fit in payload byte 1.
        if (node.Children().Count > 255)
        {
            throw new CriteriaException(StatusCode.InvalidFormula, DefaultText);
        }

        node.Payload(new byte[4]);
        if (kind == OperandKind.Array)
        {
            node.Payload()[0] = 98;
        }
        else
        {
            node.Payload()[0] = 66;
        }
        // Payload: kind byte, argument count, 4, then 0.
        node.Payload()[1] = (byte)node.Children().Count;
        node.Payload()[2] = 4;
        return RecordDefinition.UnsetKinds;
    }

    /// <summary>
    /// Payload: kind byte, argument count (left 0 when there are no children), then functionIndex
    /// in bytes 2-3 in the machine's byte order.
    /// </summary>
    private OperandKind[] EncodeVariadicFunction(DocumentNode node, ushort functionIndex, OperandKind kind, GridlineMode mode)
    {
        node.Payload(new byte[4]);
        switch (kind)
        {
            case OperandKind.Reference:
                node.Payload()[0] = 34;
                break;
            case OperandKind.Value:
                node.Payload()[0] = 66;
                break;
            case OperandKind.Array:
                node.Payload()[0] = 98;
                break;
        }

        if (node.Children() != null && node.Children().Count != 0)
        {
            node.Payload()[1] = (byte)node.Children().Count;
        }

        Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.Payload(), 2, 2);
        // The returned kinds come from FormulaHelper for this function and mode.
        return FormulaHelper.GetErrorArray(functionIndex, mode);
    }

    /// <summary>
    /// The 3-byte payload has no argument count: a kind byte, then functionIndex in bytes 1-2.
    /// </summary>
    private OperandKind[] EncodeFixedFunction(DocumentNode node, ushort functionIndex, OperandKind kind, GridlineMode mode)
    {
        node.Payload(new byte[3]);
        // IsVolatile forces the reference-kind byte whatever kind was asked for.
        if (IsVolatile)
        {
            node.Payload()[0] = 33;
        }
        else
        {
            switch (kind)
            {
                case OperandKind.Reference:
                    node.Payload()[0] = 33;
                    break;
                case OperandKind.Value:
                    // A value request is encoded as the array byte when FormulaHelper reports
                    // Array for this function and the node has a parent.
                    if (FormulaHelper.GetCellErrorCode(functionIndex, mode) == OperandKind.Array && node.Parent() != null)
                    {
                        node.Payload()[0] = 97;
                    }
                    else
                    {
                        node.Payload()[0] = 65;
                    }
                    break;
                case OperandKind.Array:
                    node.Payload()[0] = 97;
                    break;
            }
        }

        Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.Payload(), 1, 2);
        return FormulaHelper.GetErrorArray(functionIndex, mode);
    }

    private void EncodeExternalName(DocumentNode node, string name, OperandKind kind)
    {
        int linkIndex = -1;
        int sheetIndex = -1;
        int nameIndex = -1;
        NameCollection links = Context.rgg();
        bool linkFound = false;
        bool nameFound = false;
        Hyperlink3 link = null;

        // The first URL link is used. Its loop variable link stays set for the entry search below.
        for (int index = 0; index < links.Count; index++)
        {
            link = links.ahio(index);
            if (link.IsUrlLink())
            {
                linkIndex = index;
                linkFound = true;
                break;
            }
        }

        if (linkFound)
        {
            sheetIndex = Context.rgr().klz(linkIndex, 65534, 65534);
            for (int index = 0; index < link.Entries().Count; index++)
            {
                CellRecord3 entry = (CellRecord3)link.Entries()[index];
                // Names are compared case-insensitively through ToUpper, and the index kept is
                // 1-based.
                if (entry.Text().ToUpper() == name.ToUpper())
                {
                    nameIndex = index + 1;
                    nameFound = true;
                    break;
                }
            }

            // An unknown name is appended, so its 1-based index equals the new entry count.
            if (!nameFound)
            {
                CellRecord3 newEntry = new CellRecord3(link);
                newEntry.SetTextAndData(name, false);
                link.Entries().Add(newEntry);
                nameIndex = link.Entries().Count;
            }
        }
        else
        {
            // With no URL link present, a new add-in link holding just this name is registered,
            // and its position, the last in the collection, is passed to kly.
            link = new Hyperlink3();
            link.Kind(RecordKind2.AddIn);
            CellRecord3 newEntry = new CellRecord3(link);
            newEntry.SetTextAndData(name, false);
            link.Entries().Add(newEntry);
            nameIndex = 1;
            Context.rgg().AddEntry(link);
            sheetIndex = Context.rgr().kly((ushort)(Context.rgg().Count - 1), (ushort)65534, (ushort)65534);
        }

        // Payload: kind byte, sheet index in bytes 1-2, name index in bytes 3-4, and bytes 5-6
        // left 0.
        byte[] data = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, data, 3, 2);
        switch (kind)
        {
            case OperandKind.Reference:
                data[0] = 57;
                break;
            case OperandKind.Value:
                data[0] = 89;
                break;
            case OperandKind.Array:
                data[0] = 121;
                break;
        }

        // Unlike the other encoders, this one also changes the node's kind and replaces its
        // payload directly.
        node.Kind(OperandKind2.ExternalName);
        node.Payload(data);
    }
}
