/*
 * Lays out and paints horizontal bars for one data series on a chart canvas. BuildItemLayout
 * divides the plot height into category slots and places this series' bar inside each slot from
 * the overlap and gap settings. It scales each value against the value axis range, passes error
 * bar geometry to the series' error bar object, paints the bar cell, and returns an ArrayList of
 * four-element entries. PaintItems later takes such a list and, for each entry, finds the series
 * and category axis again, then hands the recorded rectangle and direction to PaintItemLabel,
 * which places and draws the data label. Bars are painted during layout, and labels only when the
 * list is passed back in.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Returns one entry per painted or zero-length bar. Null or flagged points, bars wholly above
    /// or below bounds, and bars clipped to under about a third of their height get no entry.
    /// origin is the pixel X where the cross value lies, from which bars start or at which they
    /// end.
    /// </summary>
    internal static System.Collections.ArrayList BuildItemLayout(Canvas context, ChartData chart, DataSeries3 series, System.Drawing.Rectangle bounds, float origin, double crossValue, int categoryCount)
    {
        AxisScale2 valueAxis, categoryAxis;
        int groupCount;
        double maxValue, minValue;
        float overlap, gapWidth;
        System.Collections.ArrayList result;
        int slotCount;
        double slotHeight;
        int seriesIndex, seriesNumber;
        SeriesCollection2 points;
        int pointIndex;
        DataPoint3 point;
        float barHeight, overlapHeight, gapHeight, offset, barTop;
        double pointValue;
        float barLength;
        bool isZeroLength;
        BarRenderer errorBars;
        System.Drawing.PointF errorOrigin;
        double plusAmount, minusAmount;
        float plusLength, minusLength, barLeft;
        System.Drawing.RectangleF barRect;
        object[] entry;
        bool extendsRight;
        LabelPosition errorType;

        // Secondary series use the top and right sections and every other kind the left and bottom
        // ones; groupCount is the number of bar series on that axis, which sets how many bars
        // share a slot.
        AxisKind axisKind = series.lan();
        TokenKind5 barKind = TokenKind5.Bar;
        SeriesCollection allSeries = chart.GetPictures();

        if (axisKind == AxisKind.Secondary)
        {
            categoryAxis = chart.GetTopSection();
            valueAxis = chart.GetRightSection();
            groupCount = allSeries.apay(AxisKind.Secondary, TokenKind5.Bar);
        }
        else
        {
            categoryAxis = chart.GetLeftSection();
            valueAxis = chart.GetBottomSection();
            groupCount = allSeries.apay(AxisKind.Primary, TokenKind5.Bar);
        }

        // Date category axes are laid out by LayoutItems, so none of the slot arithmetic below
        // applies to them.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation2.Date)
        {
            return LayoutItems(context, chart, series, bounds, origin, crossValue);
        }

        // When this value axis flag is set, maximum, minimum and cross value all go through log10,
        // so lengths below are measured in log units.
        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            maxValue = ChartRenderHelper.ComputeLog10(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        }

        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            minValue = ChartRenderHelper.ComputeLog10(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        }

        if (valueAxis.__n3fdba35f04dc8c462986c992())
        {
            crossValue = ChartRenderHelper.ComputeLog10(crossValue);
        }

        // Overlap and gap arrive as percentages; 50 becomes 0.5 of a bar height.
        overlap = series.__n4ec9599fc203d176a301536c() / 100f;
        gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
        result = new System.Collections.ArrayList();
        slotCount = 0;

        // With the category axis flag or auto-scale, each category gets its own slot. Otherwise
        // categories sit on slot boundaries, so n categories span n-1 slots, kept at one or more
        // so a single category does not divide by zero. Example: 5 categories over 200 px give 40
        // px slots in the first case and 50 px slots in the second.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.GetIsAutoScale())
        {
            slotCount = categoryCount;
        }
        else
        {
            slotCount = categoryCount - 1;
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        slotHeight = (double)bounds.Height / (double)slotCount;
        // seriesIndex is this series' position among the bar series on its axis and picks its
        // sub-band in each slot; seriesNumber goes into the entries and lets PaintItems find the
        // series again.
        seriesIndex = allSeries.apaw(series, axisKind, new TokenKind5[] { barKind });
        seriesNumber = series.laq();
        points = series.lac();

        for (pointIndex = 0; pointIndex < points.Count; pointIndex++)
        {
            point = points.GetItem(pointIndex);
            // A slot holds groupCount bars, less the overlapped part of every bar after the first,
            // plus one gap split half above and half below. Example: 60 px slot, 2 series, overlap
            // 0, gap 100%: barHeight = 60/(2+1) = 20 and gap 20, so series 1 at point 0 starts at
            // 10 + 20 = 30.
            barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
            overlapHeight = barHeight * overlap;
            gapHeight = barHeight * gapWidth;
            offset = seriesIndex * (barHeight - overlapHeight);
            barTop = (float)slotHeight * pointIndex + gapHeight / 2f + offset;

            // Without per-slot categories each category sits on a slot boundary, so the bar group
            // is moved back half a slot to center on it.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.GetIsAutoScale())
            {
                barTop -= (float)(slotHeight / 2d);
            }

            // With this category axis flag, categories run downward from the top of bounds;
            // otherwise barTop is mirrored so the first category is at the bottom.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                barTop = bounds.Y + barTop;
            }
            else
            {
                barTop = bounds.Y + bounds.Height - barTop - barHeight;
            }

            // Geometry is computed first, but null points and points with this flag get no bar and
            // no entry.
            if (point == null || point.__n5feceb66ffc86f38d952786c())
            {
                continue;
            }

            pointValue = point.__n8527a891e224136950ff32ca();
            // Signed pixel length: the distance from the cross value to the point value, scaled by
            // plot width over the axis range. Example: cross 0, value 25, range 0..100, width 400
            // gives -100; the sign is turned into a direction below.
            barLength = (float)(crossValue - pointValue) / (float)(maxValue - minValue) * bounds.Width;
            isZeroLength = barLength == 0f;

            errorBars = series.kzw();
            // Error bars start at the bar's vertical center at origin and are moved to the bar's
            // far end further down.
            errorOrigin = new System.Drawing.PointF(origin, barTop + barHeight / 2f);
            plusAmount = 0d;
            minusAmount = 0d;
            plusLength = 0f;
            minusLength = 0f;

            if (errorBars != null)
            {
                errorType = errorBars.__ne7f6c011776e8db7cd330b54();
                // Custom takes per-point plus and minus values, zero where a list has no entry for
                // this index. FixedValue uses one amount both ways, and Percentage takes that
                // amount as a percent of the value's magnitude, e.g. 10 on -40 gives 4. Other
                // types leave both amounts at zero.
                switch (errorType)
                {
                    case LabelPosition.Custom:
                        if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
                        {
                            plusAmount = errorBars.avmb(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
                        }
                        else
                        {
                            plusAmount = 0d;
                        }
                        if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
                        {
                            minusAmount = errorBars.avmb(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                        }
                        else
                        {
                            minusAmount = 0d;
                        }
                        break;
                    case LabelPosition.FixedValue:
                        plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
                        minusAmount = plusAmount;
                        break;
                    case LabelPosition.Percentage:
                        plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(pointValue) / 100d;
                        minusAmount = plusAmount;
                        break;
                }

                // Error amounts use the same pixels-per-unit factor as the bar.
                plusLength = (float)plusAmount / (float)(maxValue - minValue) * bounds.Width;
                minusLength = (float)minusAmount / (float)(maxValue - minValue) * bounds.Width;

                // barLength is still signed here, so adding or subtracting it by the value axis
                // flag puts the error origin at the bar end away from origin, matching the
                // direction chosen below.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    errorOrigin.X += barLength;
                }
                else
                {
                    errorOrigin.X -= barLength;
                }

                errorBars.avmb(errorOrigin, plusLength, minusLength);
            }

            // Turns the signed length into a left edge and a positive width. With the value axis
            // flag, a negative length puts the bar left of origin and a positive one starts at
            // origin; without it, a negative length starts at origin and a positive one ends
            // there.
            barLeft = origin;
            if (valueAxis.__n2c624232cdd221771294dfbb())
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                    barLeft -= barLength;
                }
            }
            else
            {
                if (barLength < 0f)
                {
                    barLength = -barLength;
                }
                else
                {
                    barLeft -= barLength;
                }
            }

            // The rectangle is one pixel wider than the scaled length, so even a zero-length bar
            // has a width of 1.
            barRect = new System.Drawing.RectangleF(barLeft, barTop, (float)barLength + 1f, barHeight);

            // The left edge is pulled in to bounds.X, and a right edge more than one pixel past
            // bounds.Right is cut back to it.
            if (barRect.X < bounds.X)
            {
                barRect.Width -= bounds.X - barRect.X;
                barRect.X = (float)bounds.X;
            }

            if (barRect.Right > bounds.Right + 1)
            {
                barRect.Width -= barRect.Right - bounds.Right;
            }

            // Bars wholly above or below bounds are skipped; partly outside ones are trimmed at
            // the top or bottom.
            if (!(barRect.Bottom >= bounds.Y) || !(barRect.Y <= bounds.Bottom))
            {
                continue;
            }

            if (barRect.Y < bounds.Y)
            {
                barRect.Height -= bounds.Y - barRect.Y;
                barRect.Y = (float)bounds.Y;
            }
            else if (barRect.Bottom > bounds.Bottom)
            {
                barRect.Height -= barRect.Bottom - bounds.Bottom;
            }

            // A bar cut to under about a third of its full height is dropped. Example: barHeight
            // 20 needs a clipped height of at least 19/3 - 1 ≈ 5.33 px.
            if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f))
            {
                continue;
            }

            // Zero-length bars are not painted but still get an entry, so their labels are placed.
            if (!isZeroLength)
            {
                PaintItemCell(context, point, barRect, chart.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).sox(seriesNumber), origin, valueAxis);
            }

            entry = new object[4];
            // extendsRight tells the label code which end of the bar is its outer end. Bars
            // starting left of origin extend left, others with a nonzero value extend right, and a
            // zero value uses the opposite of the value axis flag.
            if (barRect.X < origin)
            {
                extendsRight = false;
            }
            else if (pointValue != 0d)
            {
                extendsRight = true;
            }
            else
            {
                extendsRight = !valueAxis.__n2c624232cdd221771294dfbb();
            }

            // PaintItems reads entries back in this order: series number, point index, clipped
            // RectangleF, extendsRight.
            entry[0] = seriesNumber;
            entry[1] = pointIndex;
            entry[2] = barRect;
            entry[3] = extendsRight;
            result.Add(entry);
        }

        return result;
    }

    /// <summary>
    /// Fills and outlines one bar and may add a 2 px black line along its lower and right edges.
    /// bounds is a struct copy, so the adjustments below do not change the caller's entry.
    /// </summary>
    private static void PaintItemCell(Canvas context, DataPoint3 point, System.Drawing.RectangleF bounds, System.Drawing.Color color, float origin, AxisScale2 valueAxis)
    {
        bool invert, flip;
        System.Drawing.Brush brush = null;
        bool touchesOrigin;
        System.Drawing.Pen pen;
        int inset, shift;
        System.Drawing.Drawing2D.GraphicsPath path;

        // The point keeps a copy of the unadjusted rectangle when the vuj value is nonzero or the
        // vuk object's avlq check holds.
        if (point.vuj().__n4b227777d4dd1fc61c6f884f() != 0 || point.vuk().avlq())
        {
            point.__n5feceb66ffc86f38d952786c(new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        }

        // For bars under 10 px tall, the top is truncated to a whole pixel.
        if (bounds.Height < 10f)
        {
            bounds.Y = (float)(int)bounds.Y;
        }

        // invert comes from the series parent unless the point's vuj object has gax cleared, in
        // which case the point's own value wins.
        invert = point.vuh().Parent().kzz().__n5feceb66ffc86f38d952786c();
        if (!point.vuj().gax)
        {
            invert = point.vuj().__n5feceb66ffc86f38d952786c();
        }

        // flip is set only for inverted bars whose left edge lies more than 2 px left of origin
        // without the value axis flag, or whose right edge lies more than 2 px right of it with
        // the flag.
        flip = false;
        if (bounds.X + 2f < origin && invert && !valueAxis.__n2c624232cdd221771294dfbb())
        {
            flip = true;
        }
        else if (bounds.Right - 2f > origin && invert && valueAxis.__n2c624232cdd221771294dfbb())
        {
            flip = true;
        }

        // The brush is built for these exact bounds and is disposed in finally even if the fill
        // throws.
        if (point.vuj().__n4b227777d4dd1fc61c6f884f() != 0)
        {
            brush = BrushFactory2.CreateBrushBounded(point.vuj(), bounds, flip);
            try
            {
                context.__n6b86b273ff34fce19d6b804e(brush, bounds);
            }
            finally
            {
                if (brush != null) ((System.IDisposable)brush).Dispose();
            }
        }

        // Width and height each shrink by half the border width, when larger than that half,
        // before the outline is drawn.
        if (bounds.Width > point.vuk().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2d)
        {
            bounds.Width -= (float)point.vuk().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2f;
        }

        if (bounds.Height > point.vuk().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2d)
        {
            bounds.Height -= (float)point.vuk().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() / 2f;
        }

        LineStyleRenderer.DrawRectangle(context, bounds, point.vuk());
        // Taken from the shrunk rectangle: when the bar ends more than 2 px left of origin, the
        // right-hand edge line is left out.
        touchesOrigin = bounds.Right - 2f < origin;

        // The edge lines are drawn only when this point flag is set and either the vuj value or
        // the vuk value is nonzero.
        if (!point.__n535fa30d7e25dd8a49f15367())
        {
            return;
        }

        if (point.vuj().__n4b227777d4dd1fc61c6f884f() == 0 && point.vuk().__nd4735e3a265e16eee03f5971() == 0)
        {
            return;
        }

        path = null;
        pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2f);
        try
        {
            inset = 2;
            shift = 1;
            path = new System.Drawing.Drawing2D.GraphicsPath();
            // The bottom line runs one pixel below the bar from 2 px in to one pixel past the
            // right edge; the right line climbs one pixel outside to 2 px below the top.
            path.AddLine(bounds.X + inset, bounds.Bottom + shift, bounds.Right + shift, bounds.Bottom + shift);
            if (!touchesOrigin)
            {
                path.AddLine(bounds.Right + shift, bounds.Bottom + shift, bounds.Right + shift, bounds.Y + inset);
            }
            context.DrawPath(pen, path);
        }
        finally
        {
            if (path != null) ((System.IDisposable)path).Dispose();
            if (pen != null) ((System.IDisposable)pen).Dispose();
        }
    }

    /// <summary>
    /// Draws labels for entries built by BuildItemLayout, in list order; each entry must have the
    /// four-element layout written there. Nothing is drawn when bounds is empty.
    /// </summary>
    internal static void PaintItems(Canvas context, ChartData chart, System.Drawing.Rectangle bounds, System.Collections.ArrayList items)
    {
        SeriesCollection allSeries;
        int index, seriesIndex, pointIndex;
        System.Drawing.RectangleF rect;
        bool extendsRight;
        AxisKind axisKind;
        AxisScale2 axis;
        object[] entry;
        DataSeries3 series;

        if (ChartRenderHelper.IsRectangleEmpty(bounds))
        {
            return;
        }

        allSeries = chart.GetPictures();
        index = 0;
        while (index < items.Count)
        {
            entry = (object[])items[index];
            seriesIndex = (int)entry[0];
            pointIndex = (int)entry[1];
            rect = (System.Drawing.RectangleF)entry[2];
            extendsRight = (bool)entry[3];

            // entry[0] indexes the series collection; each label uses the category section on its
            // series' side, top for secondary and left otherwise.
            series = allSeries.apay(seriesIndex);
            axisKind = series.lan();
            if (axisKind == AxisKind.Secondary)
            {
                axis = chart.GetTopSection();
            }
            else
            {
                axis = chart.GetLeftSection();
            }

            PaintItemLabel(context, axis, allSeries, seriesIndex, pointIndex, rect, extendsRight, bounds.Width);
            index++;
        }
    }

    /// <summary>
    /// Positions one label beside or inside its bar, clamps it against the bar for bar series,
    /// stores the rounded rectangle on the cell and draws it there.
    /// </summary>
    private static void PaintItemLabel(Canvas context, AxisScale2 axis, SeriesCollection allSeries, int seriesIndex, int pointIndex, System.Drawing.RectangleF barRect, bool extendsRight, int width)
    {
        LabelPosition4 position;
        CellData cell;
        System.Drawing.SizeF size;
        float left, top;
        int padding, indent;
        TokenKind5[] kinds;

        cell = allSeries.apay(seriesIndex).lac().GetItem(pointIndex).vul();
        size = CellTextLayout.MeasureCell(context, axis, allSeries, seriesIndex, pointIndex, width);
        left = 0f;
        // The label is always centered vertically on the bar.
        top = barRect.Y + (barRect.Height - size.Height) / 2f;
        padding = 0;
        indent = 0;
        position = cell.__n7902699be42c8a8e46fbbb45();

        // Auto is resolved from a series-level setting before the horizontal position is chosen.
        if (position == LabelPosition4.Auto)
        {
            position = CellTextLayout.GetTextAlignment(allSeries[seriesIndex].__n8527a891e224136950ff32ca());
        }

        // extendsRight picks the bar's outer end. Example, default case, bar at X=100 and 80 wide,
        // label 30 wide: extending right gives left = 185, extending left gives left = 70.
        switch (position)
        {
            case LabelPosition4.Center:
                left = barRect.X + barRect.Width / 2f - size.Width / 2f;
                break;
            // Inside positions sit at the origin end (base) or the outer end (end) of the bar,
            // with fixed offsets of 5, -1 and 6 px.
            case LabelPosition4.InsideBase:
                if (extendsRight)
                {
                    left = barRect.X;
                    padding = 5;
                    left += padding;
                }
                else
                {
                    left = barRect.X + barRect.Width - size.Width;
                }
                break;
            case LabelPosition4.InsideEnd:
                if (extendsRight)
                {
                    left = barRect.X + barRect.Width - size.Width;
                    padding = -1;
                    left += padding;
                }
                else
                {
                    left = barRect.X;
                    indent = 6;
                    left += indent;
                }
                break;
            default:
                if (extendsRight)
                {
                    left = barRect.X + barRect.Width;
                    padding = 5;
                    left += padding;
                }
                else
                {
                    left = barRect.X - size.Width;
                }
                break;
        }

        kinds = new TokenKind5[1];
        kinds[0] = TokenKind5.Bar;
        // Only for series containing the Bar kind, a right-extending label is pushed right until
        // its left edge minus ayin meets the bar's left edge. A left-extending one is pulled left
        // until its right edge plus ayin meets the bar's right edge.
        if (allSeries.apay(seriesIndex).__n6b86b273ff34fce19d6b804e(kinds))
        {
            if (extendsRight)
            {
                if (left - CellTextLayout.ayin < barRect.X)
                {
                    left += barRect.X - (left - CellTextLayout.ayin);
                }
            }
            else
            {
                if (left + CellTextLayout.ayin + size.Width > barRect.Right)
                {
                    left -= left + CellTextLayout.ayin + size.Width - barRect.Right;
                }

                // An Auto label on a bar 3 px wide or less starts at the bar's right edge instead.
                if (cell.__n7902699be42c8a8e46fbbb45() == LabelPosition4.Auto && barRect.Width <= 3f)
                {
                    left = barRect.Right;
                }
            }
        }

        // Position is rounded and size rounded up; the result is assigned to aejk before aekf is
        // called, and drawing then uses aejj from the same object.
        cell.zbx().aejk = new System.Drawing.Rectangle(ChartRenderHelper.RoundToNearestInt(left), ChartRenderHelper.RoundToNearestInt(top), ChartRenderHelper.CeilingToInt(size.Width), ChartRenderHelper.CeilingToInt(size.Height));
        cell.zbx().aekf();
        CellTextLayout.DrawCellInRectangle(context, axis, allSeries, seriesIndex, pointIndex, cell.zbx().aejj);
    }
}
