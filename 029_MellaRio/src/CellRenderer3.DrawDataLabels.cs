/*
 * Draws a horizontal chart axis: the axis line, the tick labels, major and minor tick marks and,
 * for the value axis, the axis title. DrawDataLabels handles category axes whose tick values are
 * integer units. It places each tick by counting units with GetUnitDifference and AddUnits, then
 * walks minor ticks in a second pass. DrawAxisLabels handles numeric axes: it maps each tick value
 * linearly across bounds, positions the legend-panel title, and ends with DrawColumnRun and the
 * title render. In both methods, FitToPage mirrors the axis so positions are measured leftwards
 * from the right edge.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellRenderer3
{
    /// <summary>
    /// Label placement follows layout.selectedIndex. With 0, no labels are drawn and
    /// labelTop/labelY stay 0. With 1, labels go below bounds; with 2, above; with 3, beside the
    /// axis line on the side chosen by isAbove.
    /// </summary>
    private static void DrawDataLabels(Canvas canvas, ChartLayout layout, bool isAbove, float axisY, Rectangle bounds)
    {
        ArrayList values = layout.tickValues;
        ChartView view = layout.Model();
        LineStyleRenderer.DrawLineCoords(canvas, bounds.X, axisY, bounds.Right, axisY, layout.PrimaryAxis());
        float labelTop = 0f;
        float offset = layout.Renderer().MeasuredWidth();
        // The extra LabelPrecision gap is only added when labels are shown, so a hidden-label axis
        // keeps just the measured renderer width.
        if (layout.selectedIndex != 0)
            offset += layout.LabelPrecision();

        float labelY = 0f;
        if (layout.selectedIndex == 1)
        {
            labelTop = bounds.Bottom + offset;
            labelY = bounds.Bottom + offset;
        }
        else if (layout.selectedIndex == 2)
        {
            labelTop = bounds.Y - offset - layout.gapX;
            labelY = bounds.Y - offset;
        }
        else if (layout.selectedIndex == 3)
        {
            if (isAbove)
            {
                labelTop = axisY - offset - layout.gapX;
                labelY = axisY - offset;
            }
            else
            {
                labelTop = axisY + offset;
                labelY = axisY + offset;
            }
        }

        TextStyle style = layout.Renderer();
        ArrayList formats;
        ArrayList[] levels;
        bool hasFormats;
        // A non-zero Connection selects the second group set, formats, buckets and its flag, and
        // zero selects the first; hasFormats comes from that group's isLocked or isSorted flag.
        if (layout.Connection() != 0)
        {
            formats = view.GetDataSeries().SecondGroups();
            levels = view.GetDataSeries().SecondBuckets();
            hasFormats = view.GetDataSeries().isLocked;
        }
        else
        {
            formats = view.GetDataSeries().FirstGroups();
            levels = view.GetDataSeries().FirstBuckets();
            hasFormats = view.GetDataSeries().isSorted;
        }

        // Both routes require a non-empty formats list, so an empty list always falls back to
        // plain FormatAxisLabel text.
        bool useFormats = false;
        if (style.IsActive() && formats.Count > 0)
            useFormats = true;
        if (levels != null && levels.Length > 0 && formats.Count > 0)
            useFormats = true;

        int stepCount;
        int start = (int)layout.LeftMargin();
        int end = (int)layout.BottomMargin();
        ValueRange range = layout.PrimaryUnit();
        // Between-categories (or printing) mode counts both end units as slots, hence the +1.
        // Otherwise the count is forced to at least 1 so the width division below never divides by
        // zero. Example: start 5, end 2 with a difference of 3 gives 4 slots between categories,
        // else 3.
        if (view.GetXAxis().IsBetweenCategories() || view.IsPrinting())
        {
            stepCount = GetUnitDifference(range, start, end, layout.Model().IsDirty()) + 1;
        }
        else
        {
            stepCount = GetUnitDifference(range, start, end, layout.Model().IsDirty());
            if (stepCount == 0)
                stepCount = 1;
        }

        // Example: a 300-wide bounds with 3 steps gives stepWidth 100; a category 2 units from end
        // gets labelOffset 200, or 250 once the half-step centring below applies.
        double stepWidth = (double)bounds.Width / stepCount;
        float tickX;
        if (layout.FitToPage())
            tickX = bounds.X + bounds.Width;
        else
            tickX = bounds.X;

        SizeF maxSize = new SizeF(layout.tickWidth, layout.gapX);
        for (int index = 0; index < values.Count; index++)
        {
            // Tick values are stored boxed and parsed back through their string form, so each
            // entry must print as an integer.
            int category = int.Parse(layout.tickValues[index].ToString());
            int steps = GetUnitDifference(range, category, end, layout.Model().IsDirty());
            float labelOffset = (float)(stepWidth * steps);
            // tickStep is the width of one major interval, measured from the category moved
            // forward by the PaperSize/TopMargin unit step. tickX accumulates these steps across
            // iterations instead of being recomputed from labelOffset.
            float tickStep = (float)(stepWidth * GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), category, layout.Model().IsDirty()), category, layout.Model().IsDirty()));
            if (layout.IsBetweenCategories() || view.IsPrinting())
                labelOffset += (float)(stepWidth / 2d);

            float labelX;
            if (layout.FitToPage())
            {
                labelX = bounds.X + bounds.Width - labelOffset;
                tickX -= tickStep;
            }
            else
            {
                labelX = bounds.X + labelOffset;
                tickX += tickStep;
            }

            // Only every Copies()-th tick gets a label; a Copies() of 1 labels all of them.
            if (layout.selectedIndex != 0 && index % layout.Copies() == 0)
            {
                string text = "";
                Color color = style.ForeColor();
                // The default text and colour are computed first so a tick with no matching format
                // node still gets a label. A node whose value converts to the same integer
                // overrides them with its own format and linked flag; the first match wins.
                if (useFormats && hasFormats)
                {
                    text = FormatAxisLabel(layout, layout.tickValues[index]);
                    color = CellRenderer2.PickColor(layout.tickValues[index], style.Caption(), color);
                    foreach (TreeNode3 node in formats)
                    {
                        if (AxisScaleSolver.ConvertToInt(node.Value, view.IsDirty()) == Convert.ToInt32(layout.tickValues[index]))
                        {
                            string format = node.GetName();
                            bool linked = node.HasValue();
                            text = CellRenderer2.FormatValue(layout.Model().RendererHost(), layout.tickValues[index], format, linked);
                            color = CellRenderer2.PickColor(layout.tickValues[index], format, color);
                            break;
                        }
                    }
                }
                else
                {
                    text = FormatAxisLabel(layout, layout.tickValues[index]);
                    color = CellRenderer2.PickColor(layout.tickValues[index], style.Caption(), color);
                }

                // Label height is gapX unless the measured rotated text is shorter, so a label
                // never takes more than gapX vertically.
                float labelHeight = layout.gapX;
                Size textSize = TextMeasure.MeasureRotatedSize(canvas, text, style.GetDepth(), style.TextFont(), maxSize, PatternKind.Center, PatternKind.Center);
                if (textSize.Height < layout.gapX)
                    labelHeight = textSize.Height;

                RectangleF labelRect = new RectangleF(labelX - layout.tickWidth / 2f, labelTop, layout.tickWidth, labelHeight);
                // Only 0, 90 and -90 degree text fits an axis-aligned rectangle; any other angle
                // is drawn about the (labelX, labelY) anchor.
                if (style.GetDepth() == 0 || style.GetDepth() == 90 || style.GetDepth() == -90)
                    DrawAlignedText(canvas, Rectangle.Round(labelRect), text, style.GetDepth(), style.TextFont(), color, PatternKind.Center, PatternKind.Center);
                else
                    DrawRotatedText(canvas, text, new PointF(labelX, labelY), new SizeF(layout.tickWidth, labelHeight), style.GetDepth(), style.TextFont(), color, layout.Palette());
            }

            // Major ticks appear on every FirstPageNumber()-th tick value and only while tickX
            // lies inside bounds horizontally.
            if (index % layout.FirstPageNumber() == 0 && tickX >= bounds.X && tickX <= bounds.X + bounds.Width)
                DrawMajorTick(canvas, layout, isAbove, tickX, axisY, bounds);
        }

        float minorX;
        if (layout.FitToPage())
            minorX = bounds.X + bounds.Width;
        else
            minorX = bounds.X;

        // The minor pass starts again at end and steps by the PaperSource/RightMargin unit. It
        // tracks the next major position, using the PaperSize/TopMargin unit, so a minor mark is
        // not drawn where a major one falls.
        int previous = end;
        int nextMajor = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), end, layout.Model().IsDirty());
        do
        {
            bool isMinor = true;
            int current = AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), previous, layout.Model().IsDirty());
            if (current == nextMajor)
            {
                isMinor = false;
                nextMajor = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), nextMajor, layout.Model().IsDirty());
            }
            // If a minor step overshoots the pending major position, the major position is moved
            // forward once to stay ahead.
            if (current >= nextMajor)
                nextMajor = AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), nextMajor, layout.Model().IsDirty());

            float minorStep = (float)(stepWidth * GetUnitDifference(range, current, previous, layout.Model().IsDirty()));
            if (layout.FitToPage())
                minorX -= minorStep;
            else
                minorX += minorStep;

            if (isMinor && minorX >= bounds.X && minorX <= bounds.X + bounds.Width)
                DrawMinorTick(canvas, layout, isAbove, minorX, axisY, bounds);
            // A step that makes no progress would loop forever, so the walk stops. It also stops
            // once minorX leaves bounds or stepWidth is not positive.
            if (current == previous)
                break;
            previous = current;
        }
        while (stepWidth > 0 && minorX >= bounds.X && minorX <= bounds.X + bounds.Width);
    }

    internal static void DrawAxisLabels(Canvas canvas, ChartLayout layout, bool isAbove, float axisY, Rectangle bounds, ChartSeriesGroup group)
    {
        // Degenerate bounds produce no drawing at all, not even the axis line or title.
        if (DrawingUtils.IsDegenerate(bounds))
            return;

        // Number format and linked flag come from the group's first point, and are applied to
        // every label when the renderer style is active.
        PatternKind2 valueKind = group.GetBaseType();
        TextStyle style = layout.Renderer();
        ShapeElement series = group.GetPoints().GetItem(0);
        string numberFormat = series.GetSubtitleText();
        bool sourceLinked = series.GetIsEnabled();
        bool useSourceFormat = false;
        if (style.IsActive() && series != null)
            useSourceFormat = true;

        LineStyleRenderer.DrawLineCoords(canvas, bounds.X, axisY, bounds.Right, axisY, layout.PrimaryAxis());
        TextFormat title = layout.LegendPanel();
        float labelTop = 0f;
        // tickSpace reserves twice LabelPrecision between the axis and the labels; it is also
        // subtracted from the label height later.
        float tickSpace = 2 * layout.LabelPrecision();
        float halfWidth = layout.tickWidth / 2f;

        // The title's Y follows the labels: below them (labelTop + tickHeight) when labels sit
        // under the axis, or its computed height above labelTop when they sit over it. Its X is
        // then right-aligned to bounds.
        if (layout.selectedIndex == 1)
        {
            labelTop = bounds.Bottom;
            labelTop += tickSpace;
            title.Metrics().initialBounds.Y = (int)(labelTop + layout.tickHeight);
        }
        else if (layout.selectedIndex == 2)
        {
            labelTop = bounds.Y - layout.tickHeight;
            title.Metrics().initialBounds.Y = (int)labelTop - title.Metrics().ComputeHeight();
        }
        else if (layout.selectedIndex == 3)
        {
            if (isAbove)
            {
                labelTop = axisY - layout.tickHeight;
                title.Metrics().initialBounds.Y = (int)labelTop - title.Metrics().ComputeHeight();
            }
            else
            {
                labelTop = axisY;
                labelTop += tickSpace;
                title.Metrics().initialBounds.Y = (int)(labelTop + layout.tickHeight);
            }
        }

        title.Metrics().initialBounds.X = bounds.Right - title.Metrics().initialBounds.Width;
        ArrayList values = layout.tickValues;
        layout.EffectiveLowerLimit();
        layout.EffectiveUpperLimit();
        double lowerBound = layout.EffectiveLowerBoundValue();
        layout.EffectiveUpperBoundValue();
        // A tick is drawn only if its spacing to a neighbour equals lowerBound within a relative
        // 1e-10. From index 2 on, the previous value is the neighbour; at indexes 0 and 1 it is
        // the next. Example: ticks 0, 5, 10 with lowerBound 5 all pass; a spacing of 4 is skipped.
        double epsilon = 1e-10;

        // Mirrored axis: ticks are visited from last to first and placed from the right. Example:
        // with BottomMargin 0, LeftMargin 100 and width 400, value 25 lands at X+300 here but
        // X+100 in the normal branch.
        if (layout.FitToPage())
        {
            for (int index = layout.tickValues.Count - 1; index >= 0; index--)
            {
                double value = (double)layout.tickValues[index];
                if (index - 1 > 0)
                {
                    if (Math.Abs(DrawingUtils.SubtractWithPrecision(lowerBound, Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))))) / lowerBound > epsilon)
                        continue;
                }
                else if (index + 1 < values.Count)
                {
                    if (Math.Abs(DrawingUtils.SubtractWithPrecision(lowerBound, Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))))) / lowerBound > epsilon)
                        continue;
                }

                float x = (float)(bounds.X + (layout.LeftMargin() - value) / (layout.LeftMargin() - layout.BottomMargin()) * bounds.Width);
                if (layout.selectedIndex != 0)
                {
                    if (AxisScaleSolver.IsOperatorCode(valueKind))
                    {
                        // Values of this kind are divided by 100 and get a replacement number
                        // format; numberFormat keeps that replacement for every later tick.
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                    }

                    string text = "";
                    Color color = style.ForeColor();
                    // The value is scaled by ten to the legend panel's integer Status. Example:
                    // Status 3 turns 2.5 into 2500 before formatting.
                    value *= Math.Pow(10d, (int)layout.LegendPanel().Status());
                    if (useSourceFormat)
                    {
                        text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, numberFormat, sourceLinked);
                        color = CellRenderer2.PickColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatAxisLabel(layout, value);
                        color = CellRenderer2.PickColor(value, style.Caption(), color);
                    }

                    RectangleF labelRect = new RectangleF(x - halfWidth, labelTop, layout.tickWidth, layout.tickHeight - tickSpace);
                    DrawAlignedText(canvas, Rectangle.Round(labelRect), text, style.GetDepth(), style.TextFont(), color, PatternKind.Center, PatternKind.Center);
                }
                // Major ticks are drawn for every tick that passes the spacing filter, even when
                // labels are hidden.
                DrawMajorTick(canvas, layout, isAbove, x, axisY, bounds);
            }
        }
        else
        {
            for (int index = 0; index < layout.tickValues.Count; index++)
            {
                double value = (double)layout.tickValues[index];
                if (index - 1 > 0)
                {
                    if (Math.Abs(DrawingUtils.SubtractWithPrecision(lowerBound, Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index - 1]))))) / lowerBound > epsilon)
                        continue;
                }
                else if (index + 1 < values.Count)
                {
                    if (Math.Abs(DrawingUtils.SubtractWithPrecision(lowerBound, Math.Abs(DrawingUtils.SubtractWithPrecision(value, Convert.ToDouble(values[index + 1]))))) / lowerBound > epsilon)
                        continue;
                }

                // Normal direction: BottomMargin maps to the left edge and LeftMargin to the right
                // edge, linearly in between.
                float x = (float)(bounds.X + (value - layout.BottomMargin()) / (layout.LeftMargin() - layout.BottomMargin()) * bounds.Width);
                if (layout.selectedIndex != 0)
                {
                    if (AxisScaleSolver.IsOperatorCode(valueKind))
                    {
                        value /= 100d;
                        numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                    }

                    string text = "";
                    Color color = style.ForeColor();
                    value *= Math.Pow(10d, (int)layout.LegendPanel().Status());
                    if (useSourceFormat)
                    {
                        text = CellRenderer2.FormatValue(layout.Model().RendererHost(), value, numberFormat, sourceLinked);
                        color = CellRenderer2.PickColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatAxisLabel(layout, value);
                        color = CellRenderer2.PickColor(value, style.Caption(), color);
                    }

                    RectangleF labelRect = new RectangleF(x - halfWidth, labelTop, layout.tickWidth, layout.tickHeight - tickSpace);
                    DrawAlignedText(canvas, Rectangle.Round(labelRect), text, style.GetDepth(), style.TextFont(), color, PatternKind.Center, PatternKind.Center);
                }
                DrawMajorTick(canvas, layout, isAbove, x, axisY, bounds);
            }
        }

        // Column runs are drawn across the full bounds after all ticks. The title element is
        // rendered last with the position set above.
        DrawColumnRun(canvas, layout, isAbove, axisY, bounds.X, bounds.Right, bounds);
        ElementRenderer.RenderSourceElement(layout.Model(), title);
    }
}
