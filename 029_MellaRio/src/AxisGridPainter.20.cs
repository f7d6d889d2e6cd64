/*
 * Draws a chart axis's tick labels and tick marks onto a Canvas. RenderLabels handles the
 * horizontal value axis: it draws the axis line, places a label at each major tick, then calls
 * DrawGridLines to draw major and minor tick marks. PlaceRadialLabels handles the vertical case,
 * and hands horizontal axes to PaintLabels. It splits the header height into one row per category,
 * labels every LabelInterval-th row, then draws the spline and any multi-level category columns.
 * All positions are measured from the corners returned by LayoutEngine.GetRotatedLabelCorners and
 * scaled by the HeaderStyle width or height.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// Labels the horizontal value axis at its major ticks only, mapping each tick value linearly
    /// across the header width, and finishes by drawing the tick marks.
    /// </summary>
    internal static void RenderLabels(Canvas context, AxisScale3 axis)
    {
        int formatKey = 12;
        if (axis.Renderer().HeaderAccess().IsHidden())
        {
            return;
        }

        PageRenderer2 renderer = axis.Renderer();
        TokenKind5 kind = renderer.ElementKindValue();
        renderer.HeaderStyle();
        // corners[0] and corners[1] are the two ends of the axis line; labels and ticks are
        // positioned relative to them.
        PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
        axis.LinePainter().DrawLine(corners[0], corners[1]);
        LabelStyle style = axis.TickLabelStyle();
        DataSeries2 series = renderer.Sheets().SeriesAt(0);
        DataPoint point = series.Points().PointAt(0);
        string numberFormat = point.NumberFormat();
        bool formatLinked = point.IsFormatLinked();
        // When the tick label style is source-linked, labels use the number format of the first
        // point of the first series instead of the style's own format.
        bool useSourceFormat = false;
        if (style.IsSourceLinked() && point != null)
        {
            useSourceFormat = true;
        }

        // Labels hang below the axis line, one major tick length down.
        float labelTop = corners[0].Y + axis.MajorTickLength();
        ArrayList values = axis.TickValues;
        // On a logarithmic axis the tick values are already in scale units, so the bounds and
        // major unit are converted too, keeping the pixel mapping and major test in one unit.
        double maximum = axis.IsLogarithmic() ? axis.ToAxisScale(axis.Maximum()) : axis.Maximum();
        double minimum = axis.IsLogarithmic() ? axis.ToAxisScale(axis.Minimum()) : axis.Minimum();
        double majorUnit = axis.IsLogarithmic() ? axis.ToAxisScale(axis.MajorUnit()) : axis.MajorUnit();

        for (int index = 0; index < axis.TickValues.Count; index++)
        {
            double position = (double)axis.TickValues[index];
            double value = axis.IsLogarithmic() ? axis.FromAxisScale(position) : position;

            bool isMajor;
            // A tick is major when its gap to a neighbour equals the major unit. From index 2 on
            // it compares with the previous tick; indexes 0 and 1 compare with the next one, and a
            // tick with no next value counts as major. For ticks 0, 5, 10 with unit 5, index 0
            // differs from 5 by 5, so it is major.
            if (index - 1 > 0)
            {
                isMajor = Math.Abs(GeometryHelper2.RoundedDifference(position, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            else
            {
                isMajor = index + 1 >= values.Count
                    || Math.Abs(GeometryHelper2.RoundedDifference(position, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            if (!isMajor)
            {
                continue;
            }

            // Linear mapping from value to pixels: with minimum 0, maximum 100, position 25 and a
            // 400-pixel width, x is 100. A reversed axis measures it back from corners[1] instead
            // of forward from corners[0].
            float x = (float)((position - minimum) / (maximum - minimum) * renderer.HeaderStyle().Width());
            x = axis.IsReversed() ? corners[1].X - x : corners[0].X + x;

            if (axis.LabelOrientation() == Orientation.None)
            {
                continue;
            }

            // For this element kind the value is divided by 100 and a fixed resolved format
            // replaces the point's format.
            if (LayoutSolver.IsControlKey(kind))
            {
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.ResolveString("", formatKey);
            }

            string text;
            if (!axis.IsLogarithmic())
            {
                // Non-logarithmic values are scaled by the display unit's power of ten before
                // formatting.
                value *= Math.Pow(10d, (int)axis.DisplayUnit().Power());
            }
            Color color = style.FontColor();
            if (useSourceFormat)
            {
                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), (object)value, numberFormat, formatLinked);
                color = CellTextRenderer.ChooseTextColor((object)value, numberFormat, color);
            }
            else
            {
                text = FormatCellValue(axis, (object)value);
                color = CellTextRenderer.ChooseTextColor((object)value, style.NumberFormat(), color);
            }

            // The label box is LabelWidth wide, centred on the tick's x and top-aligned at
            // labelTop.
            RectangleF bounds = new RectangleF(x - axis.LabelWidth / 2f, labelTop, axis.LabelWidth, axis.LabelHeight);
            DrawRotatedText(context, Rectangle.Round(bounds), text, style.Rotation(), style.Font(), color, Alignment4.Center, Alignment4.Top);
        }

        // Tick marks are drawn after all labels, using the same corners.
        DrawGridLines(context, axis);
    }

    /// <summary>
    /// Draws major ticks, then minor ticks, by stepping across the axis line in pixel increments;
    /// nothing is drawn when both tick marks are None or the line painter is not visible.
    /// </summary>
    private static void DrawGridLines(Canvas context, AxisScale3 axis)
    {
        PageRenderer2 renderer = axis.Renderer();
        renderer.HeaderStyle();
        if (axis.MajorTickMark() == Direction.None && axis.MinorTickMark() == Direction.None)
        {
            return;
        }
        if (!axis.LinePainter().IsVisible())
        {
            return;
        }

        PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
        bool drawInside = false;
        bool drawOutside = false;
        // Cross draws on both sides, Inside only above the line (smaller y), Outside only below
        // it.
        switch (axis.MajorTickMark())
        {
            case Direction.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case Direction.Inside:
                drawInside = true;
                break;
            case Direction.Outside:
                drawOutside = true;
                break;
        }

        PointF start;
        PointF end;
        // A reversed axis walks from corners[1] to corners[0], so the step below becomes negative
        // when the end lies left of the start.
        if (axis.IsReversed())
        {
            start = corners[1];
            end = corners[0];
        }
        else
        {
            start = corners[0];
            end = corners[1];
        }

        // Pixels per axis unit: a span from x 50 to 450 over a range of 100 gives 4, so a major
        // unit of 20 moves 80 pixels per tick.
        float step = (float)((end.X - start.X) / (axis.Maximum() - axis.Minimum()));
        float x = start.X;
        float y = start.Y;
        // Runs while x stays between start and end in either direction; the rounding checks also
        // accept a last tick that float drift has pushed just past an end.
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                axis.LinePainter().DrawLine(x, y - axis.MajorTickLength(), x, y);
            }
            if (drawOutside)
            {
                axis.LinePainter().DrawLine(x, y, x, y + axis.MajorTickLength());
            }
            x += step * (float)axis.MajorUnit();
        }

        // The flags are reset so minor ticks follow only MinorTickMark, walking again from the
        // start at MinorUnit steps.
        drawInside = false;
        drawOutside = false;
        switch (axis.MinorTickMark())
        {
            case Direction.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case Direction.Inside:
                drawInside = true;
                break;
            case Direction.Outside:
                drawOutside = true;
                break;
        }

        x = start.X;
        y = start.Y;
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                axis.LinePainter().DrawLine(x, y - axis.MinorTickLength(), x, y);
            }
            if (drawOutside)
            {
                axis.LinePainter().DrawLine(x, y, x, y + axis.MinorTickLength());
            }
            x += step * (float)axis.MinorUnit();
        }
    }

    /// <summary>
    /// Places category labels for a vertical axis, one row per category, and then lays out
    /// multi-level category columns to the left.
    /// </summary>
    internal static void PlaceRadialLabels(Canvas context, AxisScale3 axis, int count, Rectangle bounds)
    {
        if (axis.Renderer().HeaderAccess().IsHidden())
        {
            return;
        }
        // Horizontal axes use PaintLabels and skip everything below.
        if (axis.AxisPosition() == Orientation2.Horizontal)
        {
            PaintLabels(context, axis);
            return;
        }

        PageRenderer2 renderer = axis.Renderer();
        renderer.HeaderStyle();
        PointF[] corners = LayoutEngine.GetRotatedLabelCorners(renderer);
        LayoutEngine.GetRotatedAnchorPoint(renderer);

        // Distance from the crossing value to the minimum, or to the maximum when reversed. With
        // minimum 0, maximum 10, crossing at 5 and a 200-pixel width, crossingOffset is 100.
        double crossingSpan;
        if (renderer.TopMargin().IsReversed())
        {
            crossingSpan = renderer.TopMargin().Maximum() - renderer.TopMargin().CrossesAt();
        }
        else
        {
            crossingSpan = renderer.TopMargin().CrossesAt() - renderer.TopMargin().Minimum();
        }
        int crossingOffset = (int)(crossingSpan / (renderer.TopMargin().Maximum() - renderer.TopMargin().Minimum()) * renderer.HeaderStyle().Width());

        // A vertical line at the crossing point is drawn only when it is not at the axis start.
        if (crossingOffset != 0)
        {
            axis.LinePainter().DrawLine(corners[0].X + crossingOffset, corners[0].Y, corners[0].X + crossingOffset, corners[0].Y - renderer.HeaderStyle().Height());
        }
        if (renderer.Gap() >= 0)
        {
            axis.LinePainter().DrawLine(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - renderer.HeaderStyle().Height());
        }
        // With NextToAxis orientation the labels shift with the crossing line rather than staying
        // at the axis edge.
        if (axis.LabelOrientation() == Orientation.NextToAxis)
        {
            corners[0].X += crossingOffset;
        }

        float spacing = axis.TickLabelStyle().Spacing();
        // When labels are shown, room for both tick lengths is added to the gap between labels and
        // axis.
        if (axis.LabelOrientation() != Orientation.None)
        {
            spacing += axis.MajorTickLength() + axis.MinorTickLength();
        }

        Alignment4 alignment = Alignment4.Right;
        float labelLeft = corners[0].X - axis.ValueLabelWidth - spacing;
        // Each category gets an equal row; a height of 300 with 3 categories gives 100, so row
        // centres sit at 50, 150 and 250.
        float rowHeight = renderer.HeaderStyle().Height() / count;
        LabelStyle style = axis.TickLabelStyle();
        ArrayList categories = axis.Renderer().Sheets().Categories();
        bool useCategoryFormat = style.IsSourceLinked() && categories.Count > 0;

        for (int index = 0; index < count; index++)
        {
            double offset = index * rowHeight;
            offset += rowHeight / 2f;
            float labelTop;
            // Rows count down from the top when reversed and up from the bottom otherwise; the
            // label is centred vertically on its row.
            if (axis.IsReversed())
            {
                labelTop = (float)(corners[0].Y - renderer.HeaderStyle().Height() + offset) - axis.ValueLabelHeight / 2f;
            }
            else
            {
                labelTop = (float)(corners[0].Y - offset) - axis.ValueLabelHeight / 2f;
            }

            // Rows are kept but unlabelled when labels are off, the index is not a multiple of
            // LabelInterval, or no tick value exists for it.
            if (axis.LabelOrientation() == Orientation.None
                || index % axis.LabelInterval() != 0
                || index >= axis.TickValues.Count)
            {
                continue;
            }

            string text;
            Color color = style.FontColor();
            // Source-linked labels take the format and link flag of the matching category item,
            // when one exists.
            if (useCategoryFormat)
            {
                string format = index < categories.Count ? ((LabelItem)categories[index]).NumberFormat() : "";
                bool formatLinked = index < categories.Count && ((LabelItem)categories[index]).IsFormatLinked();
                text = CellTextRenderer.FormatValue(renderer.PrintOptions(), axis.TickValues[index], format, formatLinked);
                color = CellTextRenderer.ChooseTextColor(axis.TickValues[index], format, color);
            }
            else
            {
                text = FormatCellValue(axis, axis.TickValues[index]);
                color = CellTextRenderer.ChooseTextColor(axis.TickValues[index], style.NumberFormat(), color);
            }

            RectangleF labelBounds = new RectangleF(labelLeft, labelTop, axis.ValueLabelWidth, axis.ValueLabelHeight);
            DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.Rotation(), style.Font(), color, alignment, Alignment4.Center);
        }

        // The spline is drawn after the single-level labels, with the same crossing offset and row
        // count.
        PaintSpline(context, axis, crossingOffset, count);
        renderer.TopMargin().IsReversed();
        ArrayList[] levels = renderer.Sheets().CategoryLevels();
        // Multi-level columns need at least one level, some categories and visible labels.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0 || axis.LabelOrientation() == Orientation.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        LabelItem firstItem = (LabelItem)firstLevel[0];
        string firstText = CellTextRenderer.FormatValue(renderer.PrintOptions(), firstItem.Value(), firstItem.NumberFormat(), firstItem.IsFormatLinked());
        TextMeasurer2.MeasureText(axis.Renderer().MeasureContext(), firstText, 0, style.Font(), new SizeF((float)bounds.Width, (float)bounds.Height), Alignment4.Center, Alignment4.Center);

        // Columns start at the top edge when reversed and at the bottom edge otherwise, matching
        // the row order above.
        float columnTop;
        if (axis.IsReversed())
        {
            columnTop = corners[0].Y - renderer.HeaderStyle().Height();
        }
        else
        {
            columnTop = corners[0].Y;
        }

        // Leaves one spacing gap per level plus one more, and a label width: with 2 levels and
        // spacing 5 that is 15 pixels plus LabelWidth left of corners[0].
        labelLeft = corners[0].X - spacing * (levels.Length + 1) - axis.LabelWidth;
        float columnLeft = corners[0].X;
        LayoutColumn(context, levels, true, axis, style, (double)rowHeight, bounds, spacing, columnLeft, labelLeft, columnTop);
    }
}
