/*
 * Draws a vertical category or date axis onto a Canvas: its line, its text labels and its tick
 * marks. RenderLabels draws the axis line, plus a second line shifted by a cross offset derived
 * from the other axis's crossing value. It then centres each label in a slot counted in base units
 * and finishes by calling DrawCategoryTickMarks with that same offset. RenderSeries and
 * DrawCategoryTickMarks each draw a tick pass at the inner corner, then repeat it once at the
 * shifted position when the offset is positive. IsWithinSpan bounds every tick loop in either
 * direction, with a rounding tolerance at the ends.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
    private static void RenderLabels(Canvas context, AxisScale2 axis)
    {
        ChartData chart = axis.GetChartData();
        AxisScale plotArea = chart.GetHeader();
        PointF[] corners = ChartLayout.GetInnerCorners(chart);
        ChartLayout.GetAnchorPoint(chart);
        double distance;
        // The cross offset is the crossing value's distance from the start of the other axis, as a
        // fraction of that axis's range, scaled to the plot width. For min 0, max 10, crossesAt 4
        // and width 200, that gives 4/10*200 = 80 pixels. Reversed, it measures from the maximum
        // instead: (10-4)/10*200 = 120.
        if (chart.GetRightSection().IsReversed())
        {
            distance = chart.GetRightSection().GetMaximum() - chart.GetRightSection().GetCrossesAt();
        }
        else
        {
            distance = chart.GetRightSection().GetCrossesAt() - chart.GetRightSection().GetMinimum();
        }
        int crossOffset = (int)(distance / (chart.GetRightSection().GetMaximum() - chart.GetRightSection().GetMinimum()) * chart.GetHeader().GetWidth());
        // corners[0] is treated as the bottom of the axis; subtracting the plot height reaches the
        // top, so this line spans the full plot height.
        LineStyleRenderer.DrawLineXY(context, corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - chart.GetHeader().GetHeight(), axis.GetLineStyle());
        // A second axis line is drawn only when the crossing point is away from the inner edge; a
        // zero offset would just redraw the first line.
        if (crossOffset > 0)
        {
            LineStyleRenderer.DrawLineXY(context, corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - chart.GetHeader().GetHeight(), axis.GetLineStyle());
        }
        // Shifting the shared origin here moves the labels to sit beside the crossing line instead
        // of the plot edge.
        if (axis.GetLabelPosition() == Orientation.NextToAxis)
        {
            corners[0].X += crossOffset;
        }

        ArrayList labelValues = axis.LabelValues;
        float labelX = 0f;
        float labelOffset = axis.GetTextLabel().GetLabelOffset();
        float halfHeight = axis.LabelHeight / 2f;
        Alignment4 horizontalAlignment = Alignment4.Bottom;
        // Labels end LabelWidth plus the label offset to the left of the axis x, so their boxes
        // never overlap the line.
        labelX = corners[0].X - axis.LabelWidth - labelOffset;
        TextLabel textLabel = axis.GetTextLabel();
        ArrayList nodes = axis.GetChartData().GetPictures().GetCategoryNodes();
        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        ScaleInfo baseUnit = axis.GetBaseUnit();
        // The slot count is the number of base units from minimum to maximum, plus one. If the
        // dates differ by 4 units, that gives 5 slots, and a 100-pixel plot gets slots 20 pixels
        // high.
        int slotCount = DiffDatesByUnit(baseUnit, maximum, minimum, axis.GetChartData().GetIsLocked()) + 1;
        float slotHeight = plotArea.GetHeight() / slotCount;

        for (int index = 0; index < labelValues.Count; index++)
        {
            int value = int.Parse(axis.LabelValues[index].ToString());
            int slot = DiffDatesByUnit(baseUnit, value, minimum, axis.GetChartData().GetIsLocked());
            // Each label sits at the centre of its slot. Slot 2 with 20-pixel slots gives 2*20 +
            // 10 = 50 pixels from the start edge.
            float position = slotHeight * slot;
            position += slotHeight / 2f;
            float labelY;
            // Reversed axes measure the position downward from the top; otherwise it is measured
            // upward from the bottom.
            if (axis.IsReversed())
            {
                labelY = corners[0].Y - chart.GetHeader().GetHeight() + position;
            }
            else
            {
                labelY = corners[0].Y - position;
            }

            if (axis.GetLabelPosition() == Orientation.None)
            {
                continue;
            }
            // Skipping goes by list index, not by value. With an interval of 3, the entries at
            // indexes 0, 3, 6 and so on are drawn.
            if (index % axis.GetLabelInterval() != 0)
            {
                continue;
            }

            string text = "";
            Color color = textLabel.GetForeColor();
            text = FormatCellValue(axis, value);
            color = CellTextLayout.PickColorForValue(value, textLabel.GetText(), color);
            // When labels are linked to source categories, the first node whose serial number
            // equals the value replaces the default text and colour. If no node matches, the
            // formatted value stays.
            if (textLabel.IsSourceLinked() && chart.GetPictures().HasCategoryLabels)
            {
                foreach (TreeNode3 node in nodes)
                {
                    if (ListHelper.ToSerialNumber(node.GetValue(), chart.GetIsLocked()) == value)
                    {
                        string nodeLabel = node.get_Label();
                        bool visible = node.get_Visible();
                        text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), value, nodeLabel, visible);
                        color = CellTextLayout.PickColorForValue(value, nodeLabel, color);
                        break;
                    }
                }
            }

            // The box is centred vertically on labelY by taking half the label height above it.
            RectangleF bounds = new RectangleF(labelX, labelY - halfHeight, axis.LabelWidth, axis.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(bounds), text, textLabel.GetRotation(), textLabel.GetFont(), color, horizontalAlignment, Alignment4.Top);
        }
        // Ticks are drawn after the labels and receive the unmodified cross offset, so they draw
        // their own second pass.
        DrawCategoryTickMarks(context, crossOffset, axis);
    }

    private static void RenderSeries(Canvas context, AxisScale2 axis, int crossOffset, int divisions)
    {
        ChartData chart = axis.GetChartData();
        AxisScale plotArea = chart.GetHeader();
        if (axis.GetMajorTickMark() == Direction.None && axis.GetMinorTickMark() == Direction.None)
        {
            return;
        }
        if (!axis.GetLineStyle().IsVisible())
        {
            return;
        }
        PointF[] corners = ChartLayout.GetInnerCorners(chart);
        // The loop runs at most twice. After the first pass, a positive crossOffset moves the
        // origin and is then zeroed, so the second pass returns.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            // Inside ticks extend right of the axis (+tick length), outside ticks extend left, and
            // Cross sets both.
            switch (axis.GetMajorTickMark())
            {
                case Direction.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case Direction.Inside:
                    majorInside = true;
                    break;
                case Direction.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.GetMinorTickMark())
            {
                case Direction.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case Direction.Inside:
                    minorInside = true;
                    break;
                case Direction.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            // Reversed axes start the walk at the top and move down, so the step sign follows the
            // direction.
            if (axis.IsReversed())
            {
                start = new PointF(corners[0].X, corners[0].Y - plotArea.GetHeight());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - plotArea.GetHeight());
            }

            // The step is signed. It is negative for a normal axis because screen y decreases
            // upward.
            float step = (end.Y - start.Y) / divisions;
            float x = start.X;
            float y = start.Y;
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    LineStyleRenderer.DrawLineXY(context, x, y, x + axis.GetTickLength(), y, axis.GetLineStyle());
                }
                if (majorOutside)
                {
                    LineStyleRenderer.DrawLineXY(context, x - axis.GetTickLength(), y, x, y, axis.GetLineStyle());
                }
                // The minor tick sits half a major interval behind the current major tick, between
                // it and the previous one. On the first iteration it falls before the start and is
                // skipped by the span check.
                float minorY = y - axis.GetMajorUnit() * step / 2f;
                if (IsWithinSpan(minorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        LineStyleRenderer.DrawLineXY(context, x, minorY, x + axis.GetTickLength(), minorY, axis.GetLineStyle());
                    }
                    if (minorOutside)
                    {
                        LineStyleRenderer.DrawLineXY(context, x - axis.GetTickLength(), minorY, x, minorY, axis.GetLineStyle());
                    }
                }
                // Major ticks advance by MajorUnit divisions. With a step of -10 pixels and
                // MajorUnit 2, they fall every 20 pixels up the axis.
                y += axis.GetMajorUnit() * step;
            }

            // The loop above stops one major step past the last major tick; a minor tick halfway
            // past that tick is still drawn if it falls within the span.
            float lastMinorY = y - axis.GetMajorUnit() * step / 2f;
            if (IsWithinSpan(lastMinorY, start.Y, end.Y))
            {
                if (minorInside)
                {
                    LineStyleRenderer.DrawLineXY(context, x, lastMinorY, x + axis.GetTickLength(), lastMinorY, axis.GetLineStyle());
                }
                if (minorOutside)
                {
                    LineStyleRenderer.DrawLineXY(context, x - axis.GetTickLength(), lastMinorY, x, lastMinorY, axis.GetLineStyle());
                }
            }

            if (crossOffset <= 0)
            {
                return;
            }
            corners[0].X += crossOffset;
            crossOffset = 0;
        }
    }

    private static void DrawCategoryTickMarks(Canvas context, int crossOffset, AxisScale2 axis)
    {
        ChartData chart = axis.GetChartData();
        AxisScale plotArea = chart.GetHeader();
        if (axis.GetMajorTickMark() == Direction.None && axis.GetMinorTickMark() == Direction.None)
        {
            return;
        }
        if (!axis.GetLineStyle().IsVisible())
        {
            return;
        }
        PointF[] corners = ChartLayout.GetInnerCorners(chart);
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (axis.GetMajorTickMark())
            {
                case Direction.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case Direction.Inside:
                    majorInside = true;
                    break;
                case Direction.Outside:
                    majorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (axis.IsReversed())
            {
                start = new PointF(corners[0].X, corners[0].Y - plotArea.GetHeight());
                end = new PointF(corners[0].X, corners[0].Y);
            }
            else
            {
                start = new PointF(corners[0].X, corners[0].Y);
                end = new PointF(corners[0].X, corners[0].Y - plotArea.GetHeight());
            }

            ScaleInfo baseUnit = axis.GetBaseUnit();
            double range;
            // In date mode, the range uses the same base-unit count plus one as the label slots,
            // so tick spacing matches the label slot boundaries. Otherwise it is the plain numeric
            // span.
            if (axis.GetAxisMode() == 0 && axis.GetCategoryType() == Orientation2.Date)
            {
                range = DiffDatesByUnit(baseUnit, (int)axis.GetMaximum(), (int)axis.GetMinimum(), axis.GetChartData().GetIsLocked()) + 1;
            }
            else
            {
                range = axis.GetMaximum() - axis.GetMinimum();
            }

            // This is the signed pixel height of one base unit (or one value unit), negative for a
            // normal axis.
            float unitHeight = (float)((end.Y - start.Y) / range);
            float x = start.X;
            float y = start.Y;
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (majorInside)
                {
                    LineStyleRenderer.DrawLineXY(context, x, y, x + axis.GetTickLength(), y, axis.GetLineStyle());
                }
                if (majorOutside)
                {
                    LineStyleRenderer.DrawLineXY(context, x - axis.GetTickLength(), y, x, y, axis.GetLineStyle());
                }
                // The major spacing is the number of base units in one major interval, measured by
                // adding that interval to the minimum and diffing back. For a day base unit and a
                // one-month major unit starting on a 31-day month, ticks are 31 unit heights
                // apart. The measurement always starts from the minimum, so the spacing stays
                // constant.
                y += unitHeight * DiffDatesByUnit(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMajorDateScale(), (int)axis.GetMajorDateUnit(), (int)axis.GetMinimum(), axis.GetChartData().GetIsLocked()), (int)axis.GetMinimum(), axis.GetChartData().GetIsLocked());
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (axis.GetMinorTickMark())
            {
                case Direction.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case Direction.Inside:
                    minorInside = true;
                    break;
                case Direction.Outside:
                    minorOutside = true;
                    break;
            }

            // Minor ticks restart from the axis start in a separate pass, using the minor interval
            // and the minor tick length.
            x = start.X;
            y = start.Y;
            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (minorInside)
                {
                    LineStyleRenderer.DrawLineXY(context, x, y, x + axis.GetMinorTickLength(), y, axis.GetLineStyle());
                }
                if (minorOutside)
                {
                    LineStyleRenderer.DrawLineXY(context, x - axis.GetMinorTickLength(), y, x, y, axis.GetLineStyle());
                }
                y += unitHeight * DiffDatesByUnit(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMinorDateScale(), (int)axis.GetMinorDateUnit(), (int)axis.GetMinimum(), axis.GetChartData().GetIsLocked()), (int)axis.GetMinimum(), axis.GetChartData().GetIsLocked());
            }

            if (crossOffset <= 0)
            {
                return;
            }
            corners[0].X += crossOffset;
            crossOffset = 0;
        }
    }

    /// <summary>
    /// The range test is inclusive and works whichever endpoint is larger.
    /// </summary>
    private static bool IsWithinSpan(float value, float from, float to)
    {
        if (from <= value && value <= to)
        {
            return true;
        }
        if (from >= value && value >= to)
        {
            return true;
        }
        // Values that round to the same pixel as an endpoint also count, so float drift doesn't
        // drop a tick that lands on the end. With to = 100, a value of 100.3 rounds to 100 and
        // passes.
        return Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
