/*
 * Paints two kinds of chart axis: PaintRows draws a vertical date-based axis with its labels,
 * major ticks and minor ticks, and PaintAxisLabels draws a horizontal value axis with its labels,
 * tick marks and display-unit label. Both first draw the axis line. They then place labels on a
 * side chosen by LabelPosition and isOpposite, where 0 hides labels. Each entry of axis.Values is
 * mapped to a pixel position inside bounds, honouring IsReversed. Label text comes from a source
 * number format or from FormatCellValue, and CellTextRenderer picks the text colour in both cases.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// axisPosition is the x coordinate of the axis line. Positions are counted in the units
    /// returned by CountMonthsBetween from the axis minimum, and each unit takes step pixels.
    /// </summary>
    private static void PaintRows(Canvas context, AxisScale3 axis, bool isOpposite, float axisPosition, Rectangle bounds)
    {
        ArrayList values = axis.Values;
        PageRenderer2 renderer = axis.GetRenderer();
        axis.GetLinePainter().DrawLine(axisPosition, (float)bounds.Y, axisPosition, (float)bounds.Bottom);

        float labelX = 0f;
        float offset = axis.GetLabelStyle().GetOffset();
        Alignment4 alignment = Alignment4.Right;
        // LabelPosition 1 puts labels left of bounds, right-aligned against it. 2 puts them right
        // of bounds, left-aligned. 3 puts them beside the axis line, on its right when isOpposite.
        // Any other value leaves labelX at 0.
        if (axis.LabelPosition == 1)
        {
            labelX = bounds.X - axis.LabelWidth - offset;
        }
        else if (axis.LabelPosition == 2)
        {
            labelX = bounds.Right + offset;
            alignment = Alignment4.Left;
        }
        else if (axis.LabelPosition == 3)
        {
            if (isOpposite)
            {
                labelX = axisPosition + offset;
                alignment = Alignment4.Left;
            }
            else
            {
                labelX = axisPosition - offset - axis.LabelWidth;
            }
        }

        LabelStyle style = axis.GetLabelStyle();
        ArrayList items;
        ArrayList[] groups;
        // A non-zero axis kind reads the secondary item and group lists; zero reads the primary
        // ones.
        if (axis.GetAxisKind() != 0)
        {
            items = renderer.Sheets().GetSecondaryItems();
            groups = renderer.Sheets().GetSecondaryGroups();
        }
        else
        {
            items = renderer.Sheets().GetPrimaryItems();
            groups = renderer.Sheets().GetPrimaryGroups();
        }

        // Per-item number formats are used when the style asks for source labels or when groups
        // exist, and in both cases only if there is at least one item.
        bool useItemLabels = false;
        if (style.UsesSourceLabels() && items.Count > 0)
        {
            useItemLabels = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0)
        {
            useItemLabels = true;
        }

        ScaleInfo baseUnit = axis.GetBaseUnit();
        int maximum = (int)axis.GetMaximum();
        int minimum = (int)axis.GetMinimum();
        int count;
        // count is the number of slots the height is split into. With a left margin set or a dirty
        // layout, one extra slot is added. Otherwise a zero count is raised to 1 so step is not
        // taken from a zero count.
        if (renderer.LeftMargin().IsSet() || renderer.IsLayoutDirty())
        {
            count = CountMonthsBetween(baseUnit, maximum, minimum, renderer.IsPrintable()) + 1;
        }
        else
        {
            count = CountMonthsBetween(baseUnit, maximum, minimum, renderer.IsPrintable());
            if (count == 0)
            {
                count = 1;
            }
        }

        // For example, a height of 240 with count 12 gives step 20. A value 3 units past the
        // minimum then lands 60 pixels from the starting edge, or 70 when the half-step shift
        // below applies.
        double step = (double)bounds.Height / (double)count;
        float span = 0f;
        float labelY = 0f;
        // position tracks the major tick. It starts at the top edge for a reversed axis and
        // otherwise at the bottom, since values grow upward.
        float position = axis.IsReversed() ? bounds.Y : bounds.Y + bounds.Height;

        for (int index = 0; index < values.Count; index++)
        {
            int value = Convert.ToInt32(values[index]);
            int units = CountMonthsBetween(baseUnit, value, minimum, renderer.IsPrintable());
            float distance = (float)(step * units);
            // span is the pixel length of one major interval starting at this value, found by
            // adding the major unit with AddDateInterval and counting the units back. position
            // advances by span, so each tick lands at the end of its value's interval while the
            // label sits at distance.
            span = (float)(step * CountMonthsBetween(baseUnit, AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), value, renderer.IsPrintable()), value, renderer.IsPrintable()));

            // Cross-between axes and dirty layouts centre each label in its slot by adding half a
            // step.
            if (axis.IsCrossBetween() || renderer.IsLayoutDirty())
            {
                distance += (float)(step / 2d);
            }

            if (axis.IsReversed())
            {
                position += span;
                labelY = bounds.Y + distance;
            }
            else
            {
                position -= span;
                labelY = bounds.Y + bounds.Height - distance;
            }
            // Subtracting half the label height centres the label box vertically on labelY.
            labelY -= axis.LabelHeight / 2f;

            // LabelPosition 0 hides labels; otherwise only every GetLabelSkip-th value gets one.
            if (axis.LabelPosition != 0 && index % axis.GetLabelSkip() == 0)
            {
                string text = "";
                Color color = style.GetColor();
                if (useItemLabels)
                {
                    // Values beyond the end of the item list fall back to an empty format with no
                    // format flag.
                    string format = index < items.Count ? ((LabelItem)items[index]).GetNumberFormat() : "";
                    bool hasFormat = index < items.Count ? ((LabelItem)items[index]).HasFormat() : false;
                    text = CellTextRenderer.FormatValue(renderer.PrintOptions(), values[index], format, hasFormat);
                    color = CellTextRenderer.ChooseTextColor(values[index], format, color);
                }
                else
                {
                    text = FormatCellValue(axis, values[index]);
                    color = CellTextRenderer.ChooseTextColor(values[index], style.GetNumberFormat(), color);
                }
                RectangleF labelBounds = new RectangleF(labelX, labelY, axis.LabelWidth, axis.LabelHeight);
                DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, alignment, Alignment4.Center);
            }

            // Major ticks are thinned by GetTickMarkSkip and dropped once position has left the
            // plot bounds.
            if (index % axis.GetTickMarkSkip() == 0 && position >= bounds.Y && position <= bounds.Y + bounds.Height)
            {
                DrawSegment(context, axis, isOpposite, axisPosition, position);
            }
        }

        // Minor ticks are walked separately from the axis minimum, stepping by the minor unit
        // while tracking where the next major boundary falls.
        float minorPosition = axis.IsReversed() ? bounds.Y : bounds.Y + bounds.Height;
        int current = minimum;
        int nextMajor = AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), minimum, renderer.IsPrintable());
        do
        {
            bool drawMinor = true;
            int next = AddDateInterval(axis.GetBaseUnit(), axis.GetMinorUnitScale(), (int)axis.GetMinorUnit(), current, renderer.IsPrintable());
            // A minor step that lands exactly on a major boundary is not drawn, because the major
            // tick occupies that place, and the boundary moves on by one major unit.
            if (next == nextMajor)
            {
                drawMinor = false;
                nextMajor = AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), nextMajor, renderer.IsPrintable());
            }
            // If the minor step has reached or passed the boundary, which may have just advanced,
            // the boundary advances again so it stays ahead of current.
            if (next >= nextMajor)
            {
                nextMajor = AddDateInterval(axis.GetBaseUnit(), axis.GetMajorUnitScale(), (int)axis.GetMajorUnit(), nextMajor, renderer.IsPrintable());
            }

            float minorStep = (float)(step * CountMonthsBetween(baseUnit, next, current, renderer.IsPrintable()));
            if (axis.IsReversed())
            {
                minorPosition += minorStep;
            }
            else
            {
                minorPosition -= minorStep;
            }

            if (drawMinor && minorPosition >= bounds.Y && minorPosition <= bounds.Y + bounds.Height)
            {
                DrawBranch(context, axis, isOpposite, axisPosition, minorPosition, bounds);
            }
            // The loop ends once minorPosition leaves bounds, and the step that left is not drawn.
            current = next;
        }
        while (minorPosition >= bounds.Y && minorPosition <= bounds.Y + bounds.Height);
    }

    /// <summary>
    /// Draws a horizontal value axis at y = axisPosition across bounds. series supplies the number
    /// format of its first point.
    /// </summary>
    internal static void PaintAxisLabels(Canvas context, AxisScale3 axis, bool isOpposite, float axisPosition, Rectangle bounds, DataSeries2 series)
    {
        // An empty bounds rectangle draws nothing, not even the axis line or the unit label.
        if (GeometryHelper2.IsEmpty(bounds))
        {
            return;
        }

        axis.GetLinePainter().DrawLine((float)bounds.X, axisPosition, (float)bounds.Right, axisPosition);
        PageRenderer2 renderer = axis.GetRenderer();
        ItemLayout unitLabel = axis.GetDisplayUnitLabel();
        float labelY = 0f;
        float offset = axis.GetLabelStyle().GetOffset();
        // LabelPosition 1 places labels below bounds with the display-unit label just under them.
        // 2 places both above bounds, with the unit label on top. 3 places them below the axis
        // line, or above it when isOpposite. The unit label's frame is written in place and drawn
        // at the end.
        if (axis.LabelPosition == 1)
        {
            labelY = bounds.Bottom + offset;
            unitLabel.GetFrame().Bounds.Y = (int)(labelY + axis.LabelHeight);
        }
        else if (axis.LabelPosition == 2)
        {
            labelY = bounds.Y - offset - axis.LabelHeight;
            unitLabel.GetFrame().Bounds.Y = (int)labelY - unitLabel.GetFrame().Bounds.Height;
        }
        else if (axis.LabelPosition == 3)
        {
            if (isOpposite)
            {
                labelY = axisPosition - offset - axis.LabelHeight;
                unitLabel.GetFrame().Bounds.Y = (int)labelY - unitLabel.GetFrame().Bounds.Height;
            }
            else
            {
                labelY = axisPosition + offset;
                unitLabel.GetFrame().Bounds.Y = (int)(labelY + axis.LabelHeight);
            }
        }
        // The unit label is right-aligned with the plot bounds.
        unitLabel.GetFrame().Bounds.X = bounds.Right - unitLabel.GetFrame().Bounds.Width;

        LabelStyle style = axis.GetLabelStyle();
        DataPoint point = series.GetPoints().GetAt(0);
        string format = point != null ? point.GetNumberFormat() : "";
        bool sourceLinked = point != null ? point.IsSourceLinked() : false;
        bool useSourceFormat = false;
        // Source formatting needs both the style flag and a first data point; without a point,
        // format stays empty.
        if (style.UsesSourceLabels() && point != null)
        {
            useSourceFormat = true;
        }

        ArrayList values = axis.Values;
        // On a log scale the limits and major unit are converted with ToScale, so the linear pixel
        // mapping below works on scaled values.
        double maximum = axis.IsLogScale() ? axis.ToScale(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogScale() ? axis.ToScale(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogScale() ? axis.ToScale(axis.GetMajorUnit()) : axis.GetMajorUnit();

        if (axis.IsReversed())
        {
            // A reversed axis walks values from last to first and measures tickX from the maximum,
            // so larger values sit further left.
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue = axis.IsLogScale() ? axis.FromScale(value) : value;
                // A value is kept only if its gap to a neighbour equals majorUnit exactly. From
                // the third value on it is compared with the previous value, while the first two
                // values are compared with the next one. A lone value is always kept.
                if (index - 1 > 0)
                {
                    if (Math.Abs(GeometryHelper2.Subtract(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(GeometryHelper2.Subtract(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                {
                    continue;
                }

                // Example: minimum 0, maximum 100, width 200 and value 25 give tickX at bounds.X +
                // 150 here, and at bounds.X + 50 in the forward loop.
                float tickX = (float)(bounds.X + (maximum - value) / (maximum - minimum) * bounds.Width);
                if (axis.LabelPosition != 0)
                {
                    string text = "";
                    Color color = style.GetColor();
                    // Non-log labels are multiplied by ten to the display-unit exponent, truncated
                    // to an integer, so an exponent of 3 turns 2.5 into 2500 before formatting.
                    labelValue = axis.IsLogScale() ? labelValue : labelValue * Math.Pow(10d, (double)(int)unitLabel.GetUnitExponent());
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object)labelValue, format, sourceLinked);
                        color = CellTextRenderer.ChooseTextColor((object)labelValue, format, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, (object)labelValue);
                        color = CellTextRenderer.ChooseTextColor((object)labelValue, style.GetNumberFormat(), color);
                    }
                    // Each label box is centred horizontally on its tick.
                    RectangleF labelBounds = new RectangleF(tickX - axis.LabelWidth / 2f, labelY, axis.LabelWidth, axis.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, Alignment4.Center, Alignment4.Center);
                }
                DrawTickMark(context, axis, isOpposite, tickX, axisPosition, bounds);
            }
        }
        else
        {
            // The forward loop mirrors the reversed one but measures tickX from the minimum.
            for (int index = 0; index < values.Count; index++)
            {
                double value = Convert.ToDouble(values[index]);
                double labelValue = axis.IsLogScale() ? axis.FromScale(value) : value;
                if (index - 1 > 0)
                {
                    if (Math.Abs(GeometryHelper2.Subtract(value, Convert.ToDouble(values[index - 1]))) != majorUnit)
                    {
                        continue;
                    }
                }
                else if (index + 1 < values.Count && Math.Abs(GeometryHelper2.Subtract(value, Convert.ToDouble(values[index + 1]))) != majorUnit)
                {
                    continue;
                }

                float tickX = (float)(bounds.X + (value - minimum) / (maximum - minimum) * bounds.Width);
                if (axis.LabelPosition != 0)
                {
                    string text = "";
                    Color color = style.GetColor();
                    labelValue = axis.IsLogScale() ? labelValue : labelValue * Math.Pow(10d, (double)(int)unitLabel.GetUnitExponent());
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object)labelValue, format, sourceLinked);
                        color = CellTextRenderer.ChooseTextColor((object)labelValue, format, color);
                    }
                    else
                    {
                        text = FormatCellValue(axis, (object)labelValue);
                        color = CellTextRenderer.ChooseTextColor((object)labelValue, style.GetNumberFormat(), color);
                    }
                    RectangleF labelBounds = new RectangleF(tickX - axis.LabelWidth / 2f, labelY, axis.LabelWidth, axis.LabelHeight);
                    DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.GetRotation(), style.GetFont(), color, Alignment4.Center, Alignment4.Center);
                }
                DrawTickMark(context, axis, isOpposite, tickX, axisPosition, bounds);
            }
        }

        // After the per-value ticks, DrawTickLabels receives the full horizontal extent, and the
        // unit label is drawn last at the frame position set above.
        DrawTickLabels(context, axis, isOpposite, axisPosition, (float)bounds.X, (float)bounds.Right, bounds);
        unitLabel.Draw();
    }
}
