/*
 * Builds the label list and unit settings for a chart axis, and may renumber or relabel the data
 * points along the way. WriteRange chooses one of three routes. Separator kinds on an axis that is
 * not combined get a computed value scale through ConfigureAxisCore. Axes whose labels qualify as
 * dates are handed to RenderSeries by way of ApplyFormatting. All other axes get category labels,
 * taken from the sheet's nodes or generated as 1..n, with a unit step of 1. The private helpers
 * classify the node list that these choices rest on.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Clears and refills values with one label per axis position, then sets the axis minimum,
    /// maximum and units. It returns early on the separator, scatter-format and time routes, so
    /// only the category route reaches the fixed 1-based limits at the end.
    /// </summary>
    internal static void WriteRange(Canvas context, AxisRange axis, ArrayList values, Rectangle bounds, TokenKind kind, RowCollection rows, bool flag)
    {
        values.Clear();
        SheetPreview sheet = axis.GetSheet();
        // Largest group size among the points; it caps how many node labels are taken and sets the
        // generated label count.
        int count = LargestGroupSize(rows.GetPoints());

        if (IsSeparatorKind(kind) && !axis.IsCombined)
        {
            double minimum;
            double maximum;
            // The first bounds pass only feeds the Bubble check; the final bounds are recomputed
            // after points are rewritten below.
            ComputeBounds(rows.GetPoints(), out minimum, out maximum, axis);
            if (kind == TokenKind.Bubble && minimum == 0d && maximum == 0d)
            {
                axis.SetMajorUnit(1d);
            }
            // Each point is measured alone so that a point whose values are all zero can be
            // detected even when other points hold data.
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                DataPoint point = rows.GetPoint(rowIndex);
                double low;
                double high;
                RowCollection single = new RowCollection(sheet);
                single.Add(point);
                ComputeBounds(single.GetPoints(), out low, out high, axis);
                // A point with no spread gets the values 1..n in item order, e.g. three zero
                // values become 1, 2, 3, so its items fall at distinct positions.
                if (low == 0d && high == 0d)
                {
                    PointList list = point.GetValues();
                    for (int itemIndex = 0; itemIndex < list.Count; itemIndex++)
                    {
                        list.GetItem(itemIndex).SetValue((double)(itemIndex + 1));
                    }
                }
            }
            // The limits are reset before the final bounds pass over the rewritten values.
            axis.ClearMinimum();
            axis.ClearMaximum();
            bool hasValues = ComputeBounds(rows.GetPoints(), out minimum, out maximum, axis);
            // The first point is passed as a reference, so rows is expected to hold at least one
            // point here.
            ConfigureAxisCore(context, axis, maximum, minimum, hasValues, values, kind, bounds, true, rows.GetPoint(0));
            return;
        }

        RowCollection scatterRows = new RowCollection(sheet);
        RowCollection others = new RowCollection(sheet);
        double upperBound = 0d;
        // On a combined axis, scatter points are split off because their numeric range can stretch
        // the category axis; all other points keep category numbering.
        if (axis.IsCombined)
        {
            foreach (DataPoint point in rows)
            {
                if (point.GetKind() == TokenKind.Scatter)
                {
                    scatterRows.Add(point);
                }
                else
                {
                    others.Add(point);
                }
            }
            axis.ClearMinimum();
            axis.ClearMaximum();
            double lowerBound;
            bool hasScatterValues = ComputeBounds(scatterRows.GetPoints(), out lowerBound, out upperBound, axis);
            // Rounds up so the bound can be a whole label position, e.g. 5.3 becomes 6.
            upperBound = Math.Ceiling(upperBound);
            // When the number format matches this value, the combined axis is laid out as a
            // scatter value axis and no category labels are built.
            if (axis.GetNumberFormat() == ExcelStyle.CellsColor.GetString("", 15))
            {
                ConfigureAxisCore(context, axis, upperBound, lowerBound, hasScatterValues, values, TokenKind.Scatter, bounds, true, scatterRows.GetPoint(0));
                return;
            }
        }
        else
        {
            others = rows;
        }

        // May switch the axis orientation, which the following check then depends on.
        ApplyFormatting(axis);
        if (axis.GetOrientation() == Orientation.Time)
        {
            RenderSeries(context, axis, bounds, kind, others, flag);
            return;
        }

        ArrayList nodes;
        // Any nonzero series source selects series nodes; zero selects category nodes.
        if ((int)axis.GetSeriesSource() != 0)
        {
            nodes = sheet.GetRowCollection().GetSeriesNodes();
        }
        else
        {
            nodes = sheet.GetRowCollection().GetCategoryNodes();
        }

        bool numberPoints = true;
        if (nodes.Count > 0)
        {
            bool hasText = ContainsString(nodes);
            // Labels stop at the largest group size even when more nodes exist.
            for (int index = 0; index < nodes.Count && index < count; index++)
            {
                LayoutNode node = (LayoutNode)nodes[index];
                // Number-formatted nodes are rendered as formatted date text only when some node
                // in the list holds a string; otherwise the raw value is kept.
                if (node.HasNumberFormat() && hasText)
                {
                    DateTime date = DrawingUtils.ConvertFromSerialDate(Convert.ToDouble(node.GetValue()), sheet.ShowHeaders());
                    string text = TextFormatter2.Format(sheet.PrintSetup(), date, node.Text());
                    values.Add(text);
                }
                else
                {
                    values.Add(node.GetValue());
                }
            }
        }
        else if (kind == TokenKind.Surface)
        {
            // Surface labels follow the category count of the first item, and point indices are
            // left unchanged.
            numberPoints = false;
            for (int index = 1; index <= others.GetItemAt(0).GetCategories().Count; index++)
            {
                values.Add(Convert.ToDouble(index));
                nodes.Add(new LayoutNode(null, index));
            }
        }
        else
        {
            for (int index = 1; index <= count; index++)
            {
                values.Add(Convert.ToDouble(index));
                nodes.Add(new LayoutNode(null, index));
            }
            // Extends the labels past count up to the rounded scatter bound, e.g. count 4 with
            // upperBound 6 adds labels 5 and 6.
            if (axis.IsCombined)
            {
                for (int index = count + 1; index <= upperBound; index++)
                {
                    values.Add(Convert.ToDouble(index));
                    nodes.Add(new LayoutNode(null, index));
                }
            }
        }

        // Each value's index is set to its 1-based position so that it lines up with the labels
        // built above.
        if (numberPoints)
        {
            for (int rowIndex = 0; rowIndex < others.Count; rowIndex++)
            {
                DataPoint point = others.GetPoint(rowIndex);
                for (int itemIndex = 0; itemIndex < point.GetValues().Count; itemIndex++)
                {
                    point.GetValues().GetPoint(itemIndex).SetIndex((double)(itemIndex + 1));
                }
            }
        }

        axis.SetMinimum(1d);
        if (axis.IsCombined)
        {
            // Takes the larger of the label count and the scatter bound, matching the labels
            // produced above.
            axis.SetMaximum(count > upperBound ? count : upperBound);
        }
        else
        {
            axis.SetMaximum((double)count);
        }
        axis.SetMajorUnit(1d);
        // The minor unit is half the major unit, so 0.5.
        axis.SetMinorUnit(axis.GetMajorUnit() / 2d);
    }

    /// <summary>
    /// Returns true as soon as any node's value has the String type code. An empty list returns
    /// false.
    /// </summary>
    private static bool ContainsString(ArrayList nodes)
    {
        for (int index = 0; index < nodes.Count; index++)
        {
            LayoutNode node = (LayoutNode)nodes[index];
            if (Type.GetTypeCode(node.GetValue().GetType()) == TypeCode.String)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Changes the orientation only for a flat node list: grouped (multi-level) nodes or an empty
    /// list leave the axis untouched. An automatic axis becomes Time when the nodes qualify as
    /// numeric. Any other orientation falls back to Category when they do not, so a Time axis with
    /// text labels becomes Category.
    /// </summary>
    private static void ApplyFormatting(AxisRange axis)
    {
        SheetPreview sheet = axis.GetSheet();
        ArrayList nodes;
        ArrayList[] groups;
        if ((int)axis.GetSeriesSource() != 0)
        {
            nodes = sheet.GetRowCollection().GetSeriesNodes();
            groups = sheet.GetRowCollection().GetSeriesGroups();
        }
        else
        {
            nodes = sheet.GetRowCollection().GetCategoryNodes();
            groups = sheet.GetRowCollection().GetCategoryGroups();
        }
        if (groups != null || nodes.Count == 0)
        {
            return;
        }
        bool numeric = IsNumericColumn(nodes, axis.GetOrientation());
        if (axis.GetOrientation() == Orientation.Automatic)
        {
            if (numeric)
            {
                axis.SetOrientation(Orientation.Time);
            }
        }
        else if (!numeric && nodes.Count > 0)
        {
            axis.SetOrientation(Orientation.Category);
        }
    }

    /// <summary>
    /// Lowercases the format so the substring checks ignore case, then decides through a fixed
    /// order of checks in which the first one that matches settles the result. A null format is
    /// never a date.
    /// </summary>
    private static bool IsDateFormat(string format)
    {
        if (format == null)
        {
            return false;
        }
        format = format.ToLower();
        if (format.IndexOf(ExcelStyle.CellsColor.GetString("", 1)) != -1)
        {
            return true;
        }
        if (format.IndexOf(ExcelStyle.CellsColor.GetString("", 1)) != -1)
        {
            return true;
        }
        if (format.IndexOf(ExcelStyle.CellsColor.GetString("", 1)) == -1)
        {
            return false;
        }
        if (format.IndexOf(ExcelStyle.CellsColor.GetString("", 1)) != -1)
        {
            return false;
        }
        return format.IndexOf(ExcelStyle.CellsColor.GetString("", 1)) == -1;
    }

    /// <summary>
    /// Returns false for Category axes and grouped nodes. An automatic axis follows the numeric
    /// test; other orientations also return true when there are no nodes.
    /// </summary>
    private static bool HasTextData(AxisRange axis)
    {
        if (axis.GetOrientation() == Orientation.Category)
        {
            return false;
        }
        SheetPreview sheet = axis.GetSheet();
        ArrayList nodes;
        ArrayList[] groups;
        if ((int)axis.GetSeriesSource() != 0)
        {
            nodes = sheet.GetRowCollection().GetSeriesNodes();
            groups = sheet.GetRowCollection().GetSeriesGroups();
        }
        else
        {
            nodes = sheet.GetRowCollection().GetCategoryNodes();
            groups = sheet.GetRowCollection().GetCategoryGroups();
        }
        if (groups != null)
        {
            return false;
        }
        bool numeric = IsNumericColumn(nodes, axis.GetOrientation());
        if (axis.GetOrientation() == Orientation.Automatic)
        {
            return numeric;
        }
        return numeric || nodes.Count <= 0;
    }

    /// <summary>
    /// The first node must carry a date format unless the orientation is already Time. The scan
    /// then skips locked nodes and nodes whose text equals the marker value. Any null or empty
    /// value, or any type other than Boolean, Int32, Double or DateTime, fails the column. A list
    /// in which every node was skipped also returns false.
    /// </summary>
    private static bool IsNumericColumn(ArrayList nodes, Orientation orientation)
    {
        if (nodes.Count <= 0)
        {
            return false;
        }
        LayoutNode first = (LayoutNode)nodes[0];
        bool dateFormatted = first.HasNumberFormat() && IsDateFormat(first.Text());
        if (!dateFormatted && orientation != Orientation.Time)
        {
            return false;
        }

        bool allNumeric = true;
        bool allSkipped = true;
        for (int index = 0; index < nodes.Count; index++)
        {
            LayoutNode node = (LayoutNode)nodes[index];
            if (node.Locked())
            {
                continue;
            }
            object value = node.GetValue();
            if (value != null && value.ToString().Equals(ExcelStyle.CellsColor.GetString("", 3)))
            {
                continue;
            }
            allSkipped = false;
            bool isEmpty = value == null || value.Equals("");
            if (isEmpty)
            {
                allNumeric = false;
                break;
            }
            bool isNumeric = false;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.DateTime:
                    isNumeric = true;
                    break;
            }
            if (!isNumeric)
            {
                allNumeric = false;
                break;
            }
        }
        if (!allNumeric)
        {
            return false;
        }
        return !allSkipped;
    }

    /// <summary>
    /// Returns true for the six area kinds, whether flat, stacked, 100% stacked or 3D, and false
    /// for every other kind.
    /// </summary>
    private static bool IsSpecialStyle(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Area:
            case TokenKind.AreaStacked:
            case TokenKind.Area100PercentStacked:
            case TokenKind.Area3D:
            case TokenKind.Area3DStacked:
            case TokenKind.Area3D100PercentStacked:
                return true;
        }
        return false;
    }
}
