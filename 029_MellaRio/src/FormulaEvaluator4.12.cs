/*
 * Helpers for laying out a pivot-style report: they pick node indices on the row axis
 * (fieldSegments) or column axis (columnNodes), turn them into absolute sheet coordinates, and
 * record one entry per subtotal function a field style enables. Coordinates are int arrays that
 * the subtotal helpers change in place: slot 1 carries a function code, slot 2 a level, and slot 3
 * flag bits. Each recorded entry appends to cellAddresses, columnItems and columnItems2 together,
 * so those three lists stay the same length. ResetLayoutState clears the cursors and lookup tables
 * before laying out the row axis and then the column axis.
 */
using System;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Chooses fieldSegments for the row axis and columnNodes for any other axis, then returns the
    /// index of a node whose Level is at or above the requested depth (Level not greater than
    /// level). When start is 0 the loop never runs and the result is 0.
    /// </summary>
    private int FindNodeIndex(int start, int level, AxisKind2 axis)
    {
        System.Collections.ArrayList nodes = null;
        if (axis == AxisKind2.Row)
        {
            nodes = fieldSegments;
        }
        else
        {
            nodes = columnNodes;
        }
        int index = start - 1;
        while (index >= 0)
        {
            ErrorSink node = (ErrorSink)nodes[index];
            if (node.Level <= level)
            {
                return index;
            }
            index++;
        }
        return 0;
    }

    /// <summary>
    /// Appends absolute [row, column] pairs to coordinates for the given items. SelectAxisNodes is
    /// called only for an axis that has matching items, so a null list means "no filter on this
    /// axis" and an empty list means "filter matched nothing".
    /// </summary>
    private void CollectLayoutCoordinates(System.Collections.ArrayList items, System.Collections.ArrayList coordinates, bool flag)
    {
        System.Collections.ArrayList rowParts = new System.Collections.ArrayList();
        System.Collections.ArrayList columnParts = new System.Collections.ArrayList();
        System.Collections.ArrayList dataParts = new System.Collections.ArrayList();
        SplitItemsByAxis(items, rowParts, columnParts, dataParts);
        System.Collections.ArrayList rows = null;
        System.Collections.ArrayList columns = null;
        if (rowParts.Count > 0)
        {
            rows = SelectAxisNodes(rowParts, AxisKind2.Row, flag);
        }
        if (columnParts.Count > 0)
        {
            columns = SelectAxisNodes(columnParts, AxisKind2.Column, flag);
        }
        // With no row or column items at all, every cell of the sheet range is added. For example,
        // rows 1–2 and columns 1–3 give six pairs.
        if (rows == null && columns == null)
        {
            for (int row = sheet.FirstRow; row <= sheet.LastRow; row++)
            {
                for (int column = sheet.FirstColumn; column <= sheet.LastColumn; column++)
                {
                    coordinates.Add(new int[] { row, column });
                }
            }
            return;
        }
        // Filters were given, but none selected a node on either axis, so no coordinates are
        // produced.
        if ((rows == null || rows.Count == 0) && (columns == null || columns.Count == 0))
        {
            return;
        }
        // An unfiltered axis takes all of its nodes (selector 2 applies no item-type filter), or a
        // single offset 0 when the sheet has no fields on that axis, so the cross product below
        // still has one row or column.
        if (rows == null)
        {
            if (sheet.GetRowFields().RecordCount != 0)
            {
                rows = BuildNodeList(AxisKind2.Row, 2);
            }
            else
            {
                rows = new System.Collections.ArrayList();
                rows.Add(0);
            }
        }
        if (columns == null)
        {
            if (sheet.GetColumnFields().RecordCount != 0)
            {
                columns = BuildNodeList(AxisKind2.Column, 2);
            }
            else
            {
                columns = new System.Collections.ArrayList();
                columns.Add(0);
            }
        }
        // Takes the cross product of row and column offsets, each added to the sheet origin. For
        // example, rows [0, 2], columns [1] and origin (5, 3) give {5, 4} and {7, 4}.
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                coordinates.Add(new int[]
                {
                    sheet.FirstRow + (int)rows[rowIndex],
                    sheet.FirstColumn + (int)columns[columnIndex]
                });
            }
        }
    }

    /// <summary>
    /// Returns positions within the axis node list, not the nodes themselves. Selector 1 drops
    /// Data, GrandTotal and Blank nodes, selector 0 keeps only Data nodes, and any other value
    /// keeps every node. For example, with row types [Data, Item, GrandTotal] and selector 1, the
    /// result is [1].
    /// </summary>
    private System.Collections.ArrayList BuildNodeList(AxisKind2 axis, byte selector)
    {
        System.Collections.ArrayList indices = new System.Collections.ArrayList();
        if (axis == AxisKind2.Row)
        {
            for (int index = 0; index < fieldSegments.Count; index++)
            {
                ErrorSink node = (ErrorSink)fieldSegments[index];
                if (selector == 1)
                {
                    if (node.ItemType == CellAttribute.Data || node.ItemType == CellAttribute.GrandTotal || node.ItemType == CellAttribute.Blank)
                    {
                        continue;
                    }
                }
                else if (selector == 0)
                {
                    if (node.ItemType != CellAttribute.Data)
                    {
                        continue;
                    }
                }
                else if (selector == 3)
                {
                    if (node.ItemType == CellAttribute.GrandTotal)
                    {
                        continue;
                    }
                }
                indices.Add(index);
            }
        }
        else if (axis == AxisKind2.Column)
        {
            for (int index = 0; index < columnNodes.Count; index++)
            {
                ErrorSink node = (ErrorSink)columnNodes[index];
                if (selector == 1)
                {
                    if (node.ItemType == CellAttribute.Data || node.ItemType == CellAttribute.GrandTotal || node.ItemType == CellAttribute.Blank)
                    {
                        continue;
                    }
                }
                else if (selector == 0)
                {
                    if (node.ItemType != CellAttribute.Data)
                    {
                        continue;
                    }
                }
                indices.Add(index);
            }
        }
        return indices;
    }

    /// <summary>
    /// Non-null values pass through unchanged. A null is replaced by the value
    /// RecordTableEnumerator.b returns for key 4.
    /// </summary>
    private object NormalizeValue(object value)
    {
        if (value == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        }
        return value;
    }

    /// <summary>
    /// Changes a value only when it equals the key-0 value from RecordTableEnumerator.b and the
    /// sheet is set to show a missing caption. The value becomes integer 0 when the caption itself
    /// equals that same key-0 value, and otherwise becomes the caption.
    /// </summary>
    private object ResolveDefaultValue(object value)
    {
        if (value != null && value.Equals((object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) && sheet.ShowMissingCaption())
        {
            if (sheet.GetMissingCaption().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
            {
                value = 0;
            }
            else
            {
                value = sheet.GetMissingCaption();
            }
        }
        return value;
    }

    private void AddCoordinate(int[] coordinate)
    {
        // The array is cloned because callers keep changing the same coordinate array after this
        // call (for example resetting slot 1 to 0).
        cellAddresses.Add(coordinate.Clone());
        columnItems.Add(new ErrorSink(coordinate));
        columnItems2.Add(new ErrorSink(coordinate, columnItems2));
    }

    /// <summary>
    /// Same as AddCoordinate, except the columnItems entry is built from the given items.
    /// </summary>
    private void AddCoordinateWithItems(int[] coordinate, System.Collections.ArrayList items)
    {
        cellAddresses.Add(coordinate.Clone());
        columnItems.Add(new ErrorSink(coordinate, items, true));
        columnItems2.Add(new ErrorSink(coordinate, columnItems2));
    }

    /// <summary>
    /// Returns 0 for the ten Report auto formats and 1 for any other auto format.
    /// </summary>
    private int GetCollapseState()
    {
        switch (sheet.GetAutoFormat())
        {
            case CellKind3.Report1:
            case CellKind3.Report2:
            case CellKind3.Report3:
            case CellKind3.Report4:
            case CellKind3.Report5:
            case CellKind3.Report6:
            case CellKind3.Report7:
            case CellKind3.Report8:
            case CellKind3.Report9:
            case CellKind3.Report10:
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// The counters and tables are reset before either axis is laid out, so each layout starts at
    /// index 0. Rows are laid out before columns.
    /// </summary>
    private void ResetLayoutState()
    {
        nextRowIndex = 0;
        columnCursor = 0;
        headerNames = new System.Collections.Hashtable();
        columnFormulas = new System.Collections.Hashtable();
        LayoutRowAxis(firstGroup, sheet.GetRowFields(), 0);
        LayoutColumnAxis(columnAxis, sheet.GetColumnFields(), 0);
    }

    /// <summary>
    /// Records one entry per enabled subtotal by writing a function code into coordinate[1] before
    /// each AddLevelCoordinate call. Code 1 means the default subtotal, and codes 2–12 follow Sum,
    /// Count, CountA, Average, Max, Min, Product, StdDev, StdDevP, Var and VarP. For example, a
    /// style with Sum and Average records two entries, with codes 2 and 5.
    /// </summary>
    private void ApplyRowFlags(int[] coordinate, int level, RecordTable2 table, CellStyle2 style)
    {
        // A style marked None records nothing and leaves the coordinate untouched.
        if (style.HasSubtotal(AddressMode.None))
        {
            return;
        }
        // When isDirty is set or the style uses the default subtotal, only the single code-1 entry
        // is recorded, even if specific functions are also enabled.
        if (isDirty || style.HasDefaultSubtotal())
        {
            coordinate[1] = 1;
            AddLevelCoordinate(coordinate, level);
        }
        else
        {
            if (style.HasSubtotal(AddressMode.Sum))
            {
                coordinate[1] = 2;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.Count))
            {
                coordinate[1] = 3;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.CountA))
            {
                coordinate[1] = 4;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.Average))
            {
                coordinate[1] = 5;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.Max))
            {
                coordinate[1] = 6;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.Min))
            {
                coordinate[1] = 7;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.Product))
            {
                coordinate[1] = 8;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.StdDev))
            {
                coordinate[1] = 9;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.StdDevP))
            {
                coordinate[1] = 10;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.Var))
            {
                coordinate[1] = 11;
                AddLevelCoordinate(coordinate, level);
            }
            if (style.HasSubtotal(AddressMode.VarP))
            {
                coordinate[1] = 12;
                AddLevelCoordinate(coordinate, level);
            }
        }
        // Slot 1 is restored to 0 so the caller can reuse the same array for ordinary cells.
        coordinate[1] = 0;
    }

    /// <summary>
    /// Column-side counterpart of ApplyRowFlags. It stores level + 1 in slot 2 and marks slot 3
    /// with the 512 bit while entries are recorded, and uses the same function codes 1–12.
    /// </summary>
    private void ApplyColumnFlags(int[] coordinate, int level, RecordTable2 table, CellStyle2 style, System.Collections.ArrayList items)
    {
        coordinate[2] = level + 1;
        coordinate[3] |= 512;
        // When the table's default flag equals mode and level is below maxLevel, recording is
        // delegated to ApplyRowFlags. The 512 bit and the level in slot 2 are still applied in
        // that case.
        if (table.GetDefaultFlag() == mode && level < maxLevel)
        {
            ApplyRowFlags(coordinate, level, table, style);
        }
        else if (!style.HasSubtotal(AddressMode.None))
        {
            if (isDirty || style.HasDefaultSubtotal())
            {
                coordinate[1] = 1;
                AddCoordinateWithItems(coordinate, items);
            }
            else
            {
                if (style.HasSubtotal(AddressMode.Sum))
                {
                    coordinate[1] = 2;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.Count))
                {
                    coordinate[1] = 3;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.CountA))
                {
                    coordinate[1] = 4;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.Average))
                {
                    coordinate[1] = 5;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.Max))
                {
                    coordinate[1] = 6;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.Min))
                {
                    coordinate[1] = 7;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.Product))
                {
                    coordinate[1] = 8;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.StdDev))
                {
                    coordinate[1] = 9;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.StdDevP))
                {
                    coordinate[1] = 10;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.Var))
                {
                    coordinate[1] = 11;
                    AddCoordinateWithItems(coordinate, items);
                }
                if (style.HasSubtotal(AddressMode.VarP))
                {
                    coordinate[1] = 12;
                    AddCoordinateWithItems(coordinate, items);
                }
            }
        }
        // Masking with 65023 drops the 512 bit set above, along with any bits above the low 16.
        // Slot 2 keeps level + 1 after the call.
        coordinate[3] &= 65023;
        coordinate[1] = 0;
    }

    /// <summary>
    /// Marks the shape as displayed, sets the format's RGB color, and then sets the change flag
    /// that matches the format's border edge.
    /// </summary>
    private void ApplyCellStyle(SheetShape shape, CellFormat2 format, int color)
    {
        shape.IsDisplayed = true;
        format.ColorSettings.SetColor(ColorMode.Rgb, color);
        switch (format.Kind)
        {
            case BorderEdge.Left:
                shape.SetChangeFlag(NodeFlag.LeftEdge);
                break;
            case BorderEdge.Top:
                shape.SetChangeFlag(NodeFlag.TopEdge);
                break;
            case BorderEdge.Right:
                break;
            case BorderEdge.Bottom:
                shape.SetChangeFlag(NodeFlag.BottomEdge);
                break;
            case BorderEdge.Diagonal:
                shape.SetChangeFlag(NodeFlag.DiagonalEdge);
                break;
        }
    }

    internal System.Collections.ArrayList FindMatchingNodes(System.Collections.ArrayList items, ErrorSink node, bool flag, RecordTable2 table)
    {
        return null;
    }

    /// <summary>
    /// Returns, in their original order, the packs whose values entry at position is non-null and
    /// unboxes to an int equal to value. Packs whose values array is too short for position are
    /// skipped instead of indexed.
    /// </summary>
    internal System.Collections.ArrayList SelectNodesByValue(System.Collections.ArrayList packs, int position, int value)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        for (int index = 0; index < packs.Count; index++)
        {
            ArgumentPack pack = (ArgumentPack)packs[index];
            if (position < pack.values.Length && pack.values[position] != null && (int)pack.values[position] == value)
            {
                result.Add(pack);
            }
        }
        return result;
    }
}
