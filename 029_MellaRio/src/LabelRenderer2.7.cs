/*
 * Draws a date-scaled vertical category axis: the axis line, one label per category value placed
 * by its date distance from the axis minimum, tick marks at category positions through
 * PaintGlyphRun, and major ticks stepped by the major date interval. DrawVerticalItems does the
 * layout, turning date-unit differences into pixel offsets through one shared per-unit step. For
 * each visible major tick it calls DrawHorizontalItems, which picks the side or sides of the axis
 * for the short horizontal tick from the tick direction, the opposite flag and mirroring.
 * Positions run upward from the plot bottom, or downward from the top when the axis is reversed.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer2
{
    private static void DrawHorizontalItems(Canvas context,
                                            AxisScale2 axis,
                                            bool opposite,
                                            float x,
                                            float y,
                                            Rectangle bounds)
    {
        // IsMirrored is read from the resolved style, while tick length and line style come from
        // the axis itself.
        AxisScale2 style = ResolveStyle(axis);
        bool drawAfter = false;
        bool drawBefore = false;
        Direction direction = axis.GetTickDirection();
        // drawAfter draws from x to x plus the tick length, which is right of the axis, and
        // drawBefore from x minus the length to x, which is left of it. Outside defaults to the
        // right and Inside to the left. The opposite flag swaps the side and mirroring swaps it
        // back, so Outside with opposite and mirrored draws right. Cross draws both sides and None
        // draws neither.
        switch (direction)
        {
        case Direction.Cross:
            drawAfter = true;
            drawBefore = true;
            break;
        case Direction.Outside:
            drawAfter = true;
            if (opposite)
            {
                drawAfter = false;
                drawBefore = true;
            }
            if (style.IsMirrored)
            {
                if (opposite)
                {
                    drawAfter = true;
                    drawBefore = false;
                }
                else
                {
                    drawAfter = false;
                    drawBefore = true;
                }
            }
            break;
        case Direction.None:
            break;
        case Direction.Inside:
            drawBefore = true;
            if (opposite)
            {
                drawBefore = false;
                drawAfter = true;
            }
            if (style.IsMirrored)
            {
                if (opposite)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                else
                {
                    drawAfter = true;
                    drawBefore = false;
                }
            }
            break;
        }

        if (drawAfter)
        {
            LineStyleRenderer.DrawLineXY(context, x, y,
                x + axis.GetTickLength(),
                y, axis.GetLineStyle());
        }
        if (drawBefore)
        {
            LineStyleRenderer.DrawLineXY(context, x - axis.GetTickLength(), y, x, y, axis.GetLineStyle());
        }
    }

    private static void DrawVerticalItems(Canvas context,
                                          AxisScale2 axis,
                                          bool opposite,
                                          float axisX,
                                          Rectangle plotArea)
    {
        ArrayList values = axis.CategoryValues;
        ChartData chartData = axis.GetChartData();

        // The axis line spans the full plot height whether or not the axis is reversed.
        LineStyleRenderer.DrawLineXY(context, axisX, plotArea.Y, axisX, plotArea.Bottom, axis.GetLineStyle());

        float labelX = 0f;
        float offset = axis.GetLabel().GetOffset();
        Alignment4 alignment = Alignment4.Right;

        // LabelPosition 1 puts labels left of the plot area, right-aligned. Position 2 puts them
        // right of it, left-aligned. Position 3 puts them beside the axis line, on the side given
        // by opposite. Position 0 draws no labels, as the check inside the loop shows.
        switch (axis.LabelPosition)
        {
        case 1:
            labelX = plotArea.X - axis.LabelWidth - offset;
            break;
        case 2:
            labelX = plotArea.Right + offset;
            alignment = Alignment4.Left;
            break;
        case 3:
            if (opposite)
            {
                labelX = axisX + offset;
                alignment = Alignment4.Left;
            }
            else
            {
                labelX = axisX - offset - axis.LabelWidth;
            }
            break;
        }

        TextLabel label = axis.GetLabel();
        ArrayList nodes;
        ArrayList[] levels;
        bool useNodes = false;
        // Axis type 0 reads the primary node set, and any other value reads the secondary one.
        if (axis.GetAxisType() != 0)
        {
            nodes = chartData.GetPictures().GetSecondaryNodes();
            levels = chartData.GetPictures().GetSecondaryLevels();
            useNodes = chartData.GetPictures().SecondaryLinked;
        }
        else
        {
            nodes = chartData.GetPictures().GetPrimaryNodes();
            levels = chartData.GetPictures().GetPrimaryLevels();
            useNodes = chartData.GetPictures().PrimaryLinked;
        }

        // Nodes are only considered when the node list is non-empty and either the label has a
        // source link or levels exist.
        bool hasNodes = false;
        if (label.HasSourceLink() && nodes.Count > 0)
        {
            hasNodes = true;
        }
        if (levels != null && levels.Length > 0 && nodes.Count > 0)
        {
            hasNodes = true;
        }

        int count = 0;
        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        ScaleInfo baseDate = axis.GetBaseDate();
        // count is the number of date units the plot height is divided into. Inclusive or
        // auto-scaled ranges count both ends, so a minimum and maximum five units apart give 6
        // slots, and on a 300-pixel plot a step of 50. Otherwise the bare difference is used,
        // forced to at least 1 so step never divides by zero.
        if (chartData.GetTopSection().IsInclusive() || chartData.GetIsAutoScale())
        {
            count = DiffDatesByUnit(baseDate, maximum, minimum, axis.GetChartData().GetIsLocked()) + 1;
        }
        else
        {
            count = DiffDatesByUnit(baseDate, maximum, minimum, axis.GetChartData().GetIsLocked());
            if (count == 0)
            {
                count = 1;
            }
        }

        double step = (double)plotArea.Height / (double)count;
        float span = 0f;
        float labelY = 0f;
        float tickY = 0f;
        // tickY is a running position: it starts at the baseline, and each category moves it by
        // that category's span.
        if (axis.IsReversed())
        {
            tickY = plotArea.Y;
        }
        else
        {
            tickY = plotArea.Y + plotArea.Height;
        }

        for (int index = 0; index < values.Count; index++)
        {
            // Category values are parsed as integers, the same serial-number form used for the
            // minimum and maximum.
            int value = int.Parse(axis.CategoryValues[index].ToString());
            int units = DiffDatesByUnit(baseDate, value, minimum, axis.GetChartData().GetIsLocked());
            // The label offset is measured from the axis minimum each time rather than
            // accumulated. span is the pixel height of one base interval starting at this value,
            // converted through the same step.
            float offsetY = (float)(step * units);
            span = (float)(step * DiffDatesByUnit(baseDate,
                AddDateInterval(axis.GetBaseDate(), axis.GetBaseUnitScale(), (int)axis.GetBaseUnitCount(), value, axis.GetChartData().GetIsLocked()),
                value, axis.GetChartData().GetIsLocked()));

            // Between-tick or auto-scaled axes centre each label in its slot. With a step of 50
            // and 2 units from the minimum, the centre sits 125 pixels from the baseline.
            if (axis.IsBetweenTicks() || chartData.GetIsAutoScale())
            {
                offsetY += (float)(step / 2d);
            }

            if (axis.IsReversed())
            {
                tickY += span;
                labelY = plotArea.Y + offsetY;
            }
            else
            {
                tickY -= span;
                labelY = plotArea.Y + plotArea.Height - offsetY;
            }
            // Moves the label box up by half its height so its middle lines up with the computed
            // position.
            labelY -= axis.LabelHeight / 2f;

            // Only every label-interval-th category gets a label, counting from index 0.
            if (axis.LabelPosition != 0 && index % axis.GetLabelInterval() == 0)
            {
                Color color = label.GetForeColor();
                string text = FormatCellValue(axis, axis.CategoryValues[index]);
                color = CellTextLayout.PickColorForValue(axis.CategoryValues[index], label.GetText(), color);

                // A linked node whose value converts to the same serial number overrides the
                // default text and colour, and the first match wins.
                if (hasNodes && useNodes)
                {
                    foreach (TreeNode3 node in nodes)
                    {
                        if (ListHelper.ToSerialNumber(node.GetValue(), chartData.GetIsLocked()) == Convert.ToInt32(axis.CategoryValues[index]))
                        {
                            string nodeText = node.get_Label();
                            bool nodeVisible = node.get_Visible();
                            text = CellTextLayout.FormatValue(axis.GetChartData().GetPageSetup(), axis.CategoryValues[index], nodeText, nodeVisible);
                            color = CellTextLayout.PickColorForValue(axis.CategoryValues[index], nodeText, color);
                            break;
                        }
                    }
                }

                RectangleF labelBounds = new RectangleF(labelX, labelY, axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, label.GetRotation(), label.GetFont(), color, alignment, Alignment4.Middle);
            }

            // Category ticks follow the tick interval and are skipped once the running position
            // leaves the plot area.
            if (index % axis.GetTickInterval() == 0
                && tickY >= plotArea.Y
                && tickY <= plotArea.Y + plotArea.Height)
            {
                PaintGlyphRun(context, axis, opposite, axisX, tickY);
            }
        }

        float majorY;
        if (axis.IsReversed())
        {
            majorY = plotArea.Y;
        }
        else
        {
            majorY = plotArea.Y + plotArea.Height;
        }

        // Major ticks are walked one major interval at a time from the minimum, while boundary
        // tracks the next base-unit date.
        int previous = minimum;
        int boundary = AddDateInterval(axis.GetBaseDate(), axis.GetBaseUnitScale(), (int)axis.GetBaseUnitCount(), minimum, axis.GetChartData().GetIsLocked());
        do
        {
            bool drawTick = true;
            int current = AddDateInterval(axis.GetBaseDate(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnitCount(), previous, axis.GetChartData().GetIsLocked());
            // Brings the boundary up to the current major date when one major step spans several
            // base units.
            while (boundary < current)
            {
                boundary = AddDateInterval(axis.GetBaseDate(), axis.GetBaseUnitScale(), (int)axis.GetBaseUnitCount(), boundary, axis.GetChartData().GetIsLocked());
            }
            // A major date that falls exactly on a base-unit boundary gets no major tick here, and
            // the boundary is moved one base interval past it. The check below advances it again
            // if current still reaches it.
            if (current == boundary)
            {
                drawTick = false;
                boundary = AddDateInterval(axis.GetBaseDate(), axis.GetBaseUnitScale(), (int)axis.GetBaseUnitCount(), boundary, axis.GetChartData().GetIsLocked());
            }
            if (current >= boundary)
            {
                boundary = AddDateInterval(axis.GetBaseDate(), axis.GetBaseUnitScale(), (int)axis.GetBaseUnitCount(), boundary, axis.GetChartData().GetIsLocked());
            }

            // majorY accumulates the pixel distance between consecutive major dates, moving up
            // from the bottom, or down from the top when reversed.
            float distance = (float)(step * DiffDatesByUnit(baseDate, current, previous, axis.GetChartData().GetIsLocked()));
            if (axis.IsReversed())
            {
                majorY += distance;
            }
            else
            {
                majorY -= distance;
            }

            // The do-while stops once majorY leaves the plot area, so the step that crosses the
            // edge draws nothing.
            if (drawTick && majorY >= plotArea.Y && majorY <= plotArea.Y + plotArea.Height)
            {
                DrawHorizontalItems(context, axis, opposite, axisX, majorY, plotArea);
            }
            previous = current;
        }
        while (majorY >= plotArea.Y && majorY <= plotArea.Y + plotArea.Height);
    }
}
