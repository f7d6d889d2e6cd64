/*
 * Draws two kinds of chart decoration for a logarithmic axis onto a canvas. PlaceRadialPoints
 * draws concentric polygon rings around the centre of the bounds, one ring per major or minor
 * interval step. Its scale values come from the axis's Effective* accessors, or from its data and
 * view fields when the owner has a pending layout and this axis is its RulerTopHost.
 * DrawSeriesLabels draws the axis line and a text label plus a decoration at each tick value the
 * axis holds. It places the label column to one side according to the axis index, then lets the
 * axis's CellRenderer render once all ticks are drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer
{
    /// <summary>
    /// Draws one closed polygon of count vertices per ring level. With count 0 the vertex loops
    /// never run, so nothing is drawn.
    /// </summary>
    internal static void PlaceRadialPoints(Canvas canvas, LogarithmicAxis axis, Rectangle bounds, int count)
    {
        // Drawing goes on only when HasPositiveSize returns false for the bounds.
        if (RenderHelpers.HasPositiveSize(bounds))
        {
            return;
        }
        // Splits a full turn into count equal angles, for example count 6 gives 60 degree steps
        // between vertices.
        double angleStep = 6.283185307179586 / count;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        double radius = bounds.Width / 2;
        double angle;

        // The Effective* values are used unless the owner has a pending layout and this axis is
        // its RulerTopHost; that case falls through to the raw fields below.
        if (!axis.Owner2().PendingLayout || !ReferenceEquals(axis, axis.Owner2().RulerTopHost()))
        {
            double upper = axis.EffectiveOffset();
            double lower = axis.EffectiveThreshold();
            double majorInterval = axis.EffectiveInterval();
            double minorInterval = axis.EffectiveStep();

            // A non-positive interval would never advance the level loop, so it skips the rings
            // entirely.
            if (majorInterval > 0d)
            {
                // Levels start one interval above the lower bound, so no zero-radius ring is
                // drawn. If upper equals lower, the loop never runs, which also avoids dividing by
                // zero on the next line.
                for (double level = lower + majorInterval; level <= upper; level = RenderHelpers.AddWithPrecision(level, majorInterval))
                {
                    // Maps the level linearly onto the radius. For example, radius 100, lower 0,
                    // upper 10 and level 2.5 give a ring radius of 25.
                    double ringRadius = radius * Math.Abs(level - lower) / (upper - lower);
                    // Each ring starts at the top of the circle. Angles then decrease and the Y
                    // term is subtracted, so the vertices go clockwise on screen.
                    angle = 1.5707963267948966;
                    PointF previous = PointF.Empty;
                    for (int index = 0; index < count; index++)
                    {
                        if (axis.MinorAxis().HasVisibleLine())
                        {
                            PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                            // For the first vertex, previous is set to the point one step back.
                            // That point coincides with the last vertex of the ring, so the first
                            // segment drawn closes the polygon.
                            if (index == 0)
                            {
                                previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                            }
                            // A segment is drawn only when it spans more than one pixel in X or Y.
                            // Because previous moves only after a draw, tiny steps merge into one
                            // longer segment instead of being lost.
                            if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                            {
                                axis.MinorAxis().DrawLine(current, previous);
                                previous = current;
                            }
                        }
                        angle -= angleStep;
                    }
                }
            }

            // Minor-interval rings repeat the major-ring steps but draw with LabelAxis instead of
            // MinorAxis.
            if (minorInterval > 0d)
            {
                for (double level = lower + minorInterval; level <= upper; level = RenderHelpers.AddWithPrecision(level, minorInterval))
                {
                    double ringRadius = radius * Math.Abs(level - lower) / (upper - lower);
                    angle = 1.5707963267948966;
                    PointF previous = PointF.Empty;
                    for (int index = 0; index < count; index++)
                    {
                        if (axis.LabelAxis().HasVisibleLine())
                        {
                            PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                            if (index == 0)
                            {
                                previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                            }
                            if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                            {
                                axis.LabelAxis().DrawLine(current, previous);
                                previous = current;
                            }
                        }
                        angle -= angleStep;
                    }
                }
            }
            return;
        }

        // In this branch the ring range and steps come from the data and view fields. Each is
        // passed through ToLog when the axis is auto scaled, so ring spacing is computed in the
        // same space as the levels.
        double end = axis.IsAutoScaled() ? axis.ToLog(axis.dataMinimum) : axis.dataMinimum;
        double start = axis.IsAutoScaled() ? axis.ToLog(axis.dataMaximum) : axis.dataMaximum;
        double majorStep = axis.IsAutoScaled() ? axis.ToLog(axis.viewMinimum) : axis.viewMinimum;
        double minorStep = axis.IsAutoScaled() ? axis.ToLog(axis.viewMaximum) : axis.viewMaximum;

        // Same ring construction as above, with start as the centre level and end as the outer
        // level.
        if (majorStep > 0d)
        {
            for (double level = start + majorStep; level <= end; level = RenderHelpers.AddWithPrecision(level, majorStep))
            {
                // The ring radius is proportional to the distance from start. If end equals start,
                // the loop condition already stops before this division.
                double ringRadius = radius * Math.Abs(level - start) / (end - start);
                angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int index = 0; index < count; index++)
                {
                    if (axis.MinorAxis().HasVisibleLine())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (index == 0)
                        {
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            axis.MinorAxis().DrawLine(current, previous);
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }

        // The minor step rings are drawn with LabelAxis, mirroring the minor rings in the first
        // branch.
        if (minorStep > 0d)
        {
            for (double level = start + minorStep; level <= end; level = RenderHelpers.AddWithPrecision(level, minorStep))
            {
                double ringRadius = radius * Math.Abs(level - start) / (end - start);
                angle = 1.5707963267948966;
                PointF previous = PointF.Empty;
                for (int index = 0; index < count; index++)
                {
                    if (axis.LabelAxis().HasVisibleLine())
                    {
                        PointF current = new PointF((float)(centerX + ringRadius * Math.Cos(angle)), (float)(centerY - ringRadius * Math.Sin(angle)));
                        if (index == 0)
                        {
                            previous = new PointF((float)(centerX + ringRadius * Math.Cos(angle + angleStep)), (float)(centerY - ringRadius * Math.Sin(angle + angleStep)));
                        }
                        if (Math.Abs(current.X - previous.X) > 1f || Math.Abs(current.Y - previous.Y) > 1f)
                        {
                            axis.LabelAxis().DrawLine(current, previous);
                            previous = current;
                        }
                    }
                    angle -= angleStep;
                }
            }
        }
    }

    /// <summary>
    /// Draws the vertical axis line at axisPosition, then a label and decoration for each kept tick
    /// in axis.values. The final segments and the cell renderer output are drawn last.
    /// </summary>
    internal static void DrawSeriesLabels(Canvas canvas, LogarithmicAxis axis, bool opposite, float axisPosition, Rectangle bounds, ChartSeries2 series)
    {
        int formatIndex = 1;
        // Nothing is drawn when HasPositiveSize returns true for the bounds.
        if (RenderHelpers.HasPositiveSize(bounds))
        {
            return;
        }
        PagePreview owner = axis.Owner2();
        PatternKind2 token = series.LastToken();
        ItemTextFormat format = axis.Painter();
        // The number format and linked flag of the first point of the series are read here and
        // reused for every label when source formatting is on.
        LayoutNode firstPoint = series.Points().GetSample(0);
        string numberFormat = firstPoint.GetSubtitleText();
        bool linked = firstPoint.GetIsEnabled();
        bool useSourceFormat = format.IsAutoText && firstPoint != null;

        axis.MajorAxis().DrawLine(axisPosition, (float)bounds.Y, axisPosition, (float)bounds.Bottom);
        CellRenderer renderer = axis.Cursor();
        // Labels default to far alignment, which suits a column placed left of the axis line.
        PatternKind alignment = PatternKind.Far;
        float left = 0f;
        // The gap, twice the ColumnCount, separates labels from the line and is taken off the
        // label width.
        float gap = 2 * axis.ColumnCount();
        float halfHeight = axis.topMargin / 2f;

        // Index 1 puts the label column left of the axis line, and index 2 puts it right of the
        // plot bounds with near alignment. Index 3 picks a side from opposite. Any other index
        // leaves left at 0, and the index-0 check further down draws no text.
        if (axis.index == 1)
        {
            left = axisPosition - axis.leftMargin;
            // The renderer box is moved so its right edge meets the label column's left edge.
            renderer.SheetContext.OriginalBounds.X = (int)left - renderer.SheetContext.OriginalBounds.Width;
        }
        else if (axis.index == 2)
        {
            alignment = PatternKind.Near;
            left = bounds.Right;
            left += gap;
            renderer.SheetContext.OriginalBounds.X = (int)(left + axis.leftMargin);
        }
        else if (axis.index == 3)
        {
            if (opposite)
            {
                alignment = PatternKind.Near;
                left = axisPosition;
                left += gap;
                renderer.SheetContext.OriginalBounds.X = (int)(left + axis.leftMargin);
            }
            else
            {
                left = axisPosition - axis.leftMargin;
                renderer.SheetContext.OriginalBounds.X = (int)left - renderer.SheetContext.OriginalBounds.Width;
            }
        }

        renderer.SheetContext.OriginalBounds.Y = bounds.Y;
        ArrayList values = axis.values;
        // These bounds and the major unit are converted with ToLog on auto scaled axes, so they
        // share the space of the stored tick values.
        double maximum = axis.IsAutoScaled() ? axis.ToLog(axis.LeftMargin()) : axis.LeftMargin();
        double minimum = axis.IsAutoScaled() ? axis.ToLog(axis.BottomMargin()) : axis.BottomMargin();
        double majorUnit = axis.IsAutoScaled() ? axis.ToLog(axis.TopMargin()) : axis.TopMargin();
        double tolerance = 1e-10;

        // A depth of 1000 is replaced by 0 before any label passes it to DrawRotatedText.
        if (format.Depth() == 1000)
        {
            format.Depth(0);
        }

        // The FitToPage branch walks the ticks upward and measures positions from BottomMargin.
        // The other branch walks them downward from the maximum.
        if (axis.FitToPage())
        {
            for (int index = 0; index < values.Count; index++)
            {
                double raw = Convert.ToDouble(values[index]);
                double value = axis.IsAutoScaled() ? axis.FromLog(raw) : raw;

                bool skip;
                // Indexes 0 and 1 are checked against the next value and later ones against the
                // previous value. A tick is skipped when that gap differs from majorUnit by more
                // than the relative tolerance. For example, majorUnit 2 and neighbours 4 and 5
                // give |2 - 1| / 2 = 0.5, so 5 is skipped. A single-value list is never skipped.
                if (index - 1 <= 0)
                {
                    skip = index + 1 < values.Count
                        && Math.Abs(RenderHelpers.SubtractWithPrecision(majorUnit, Math.Abs(RenderHelpers.SubtractWithPrecision(raw, Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
                }
                else
                {
                    skip = Math.Abs(RenderHelpers.SubtractWithPrecision(majorUnit, Math.Abs(RenderHelpers.SubtractWithPrecision(raw, Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
                }
                if (skip)
                {
                    continue;
                }

                // The vertical position is proportional to where raw lies between the unconverted
                // BottomMargin and LeftMargin.
                float top = (float)(bounds.Y + (raw - axis.BottomMargin()) / (axis.LeftMargin() - axis.BottomMargin()) * bounds.Height);
                if (axis.index != 0)
                {
                    // For operator tokens the value is divided by 100 and numberFormat is
                    // replaced. The replacement stays in effect for every later tick.
                    if (ArrayConstantReader.IsOperatorToken(token))
                    {
                        value /= 100d;
                        numberFormat = RecordTableEnumerator.b("", formatIndex);
                    }
                    if (!axis.IsAutoScaled())
                    {
                        // On a non auto scaled axis the value is scaled by ten to the power of the
                        // cursor Status. For example, Status 3 turns 2.5 into 2500.
                        value = value * Math.Pow(10d, (int)axis.Cursor().Status);
                    }
                    string text;
                    Color color = format.ForeColor();
                    // When auto text is on, both the text and its highlight colour come from the
                    // series format. Otherwise the axis formatter and the caption format decide
                    // them.
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(owner.RendererHost(), value, numberFormat, linked);
                        color = CellTextRenderer.PickHighlightColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatAxisValue(axis, value);
                        color = CellTextRenderer.PickHighlightColor(value, format.Caption(), color);
                    }
                    // The label box is one topMargin tall and centred on the tick position, using
                    // the half-height computed above.
                    RectangleF labelBounds = new RectangleF(left, top - halfHeight, axis.leftMargin - gap, axis.topMargin);
                    DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, format.Depth(), format.Font(), color, alignment, PatternKind.Center);
                }
                // The decoration is drawn for every kept tick, including on axis index 0 where no
                // text is drawn.
                DrawDecoration(canvas, axis, opposite, axisPosition, top);
            }
        }
        else
        {
            for (int index = values.Count - 1; index >= 0; index--)
            {
                double raw = Convert.ToDouble(values[index]);
                double value = axis.IsAutoScaled() ? axis.FromLog(raw) : raw;

                bool skip;
                if (index - 1 <= 0)
                {
                    skip = index + 1 < values.Count
                        && Math.Abs(RenderHelpers.SubtractWithPrecision(majorUnit, Math.Abs(RenderHelpers.SubtractWithPrecision(raw, Convert.ToDouble(values[index + 1]))))) / majorUnit > tolerance;
                }
                else
                {
                    skip = Math.Abs(RenderHelpers.SubtractWithPrecision(majorUnit, Math.Abs(RenderHelpers.SubtractWithPrecision(raw, Convert.ToDouble(values[index - 1]))))) / majorUnit > tolerance;
                }
                if (skip)
                {
                    continue;
                }

                // This branch measures from the converted maximum down, so larger raw values sit
                // nearer the top of the bounds.
                float top = (float)(bounds.Y + (maximum - raw) / (maximum - minimum) * bounds.Height);
                if (axis.index != 0)
                {
                    if (ArrayConstantReader.IsOperatorToken(token))
                    {
                        value /= 100d;
                        numberFormat = RecordTableEnumerator.b("", formatIndex);
                    }
                    if (!axis.IsAutoScaled())
                    {
                        value = value * Math.Pow(10d, (int)axis.Cursor().Status);
                    }
                    string text;
                    Color color = format.ForeColor();
                    if (useSourceFormat)
                    {
                        text = CellTextRenderer.FormatValue(owner.RendererHost(), value, numberFormat, linked);
                        color = CellTextRenderer.PickHighlightColor(value, numberFormat, color);
                    }
                    else
                    {
                        text = FormatAxisValue(axis, value);
                        color = CellTextRenderer.PickHighlightColor(value, format.Caption(), color);
                    }
                    RectangleF labelBounds = new RectangleF(left, top - halfHeight, axis.leftMargin - gap, axis.topMargin);
                    DrawRotatedText(canvas, Rectangle.Round(labelBounds), text, format.Depth(), format.Font(), color, alignment, PatternKind.Center);
                }
                DrawDecoration(canvas, axis, opposite, axisPosition, top);
            }
        }

        // The decoration segments cover the full bounds height after all ticks. The renderer then
        // draws at the box positioned earlier.
        DrawDecorationSegments(canvas, axis, opposite, axisPosition, (float)bounds.Y, (float)bounds.Bottom);
        renderer.Render();
    }
}
