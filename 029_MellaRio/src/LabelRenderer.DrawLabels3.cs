/*
 * Draws an axis's base line, an optional copy moved by a cross offset, one text label per entry in
 * the axis's value list, and finally its tick marks. The line ends come from
 * LayoutPlanner.ComputeRotatedCorners. The ruler values set how far the offset line is moved, and
 * the value range sets how many equal slots the line is split into. Each label's rectangle depends
 * on three things: whether labels sit between ticks or on them, whether they go below or above the
 * line, and how steep the line is. The shifted corners and the slot steps are shared by every
 * label, so they are fixed before the loop.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
    private static void DrawLabels3(Canvas canvas, LogarithmicAxis axis)
    {
        PagePreview preview = axis.Owner2();
        preview.HeaderBandHost();
        PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);
        // Where the cross point lies inside the ruler range, counted from one end or the other
        // depending on FitToPage.
        double crossOffset = ((!preview.RulerTopHost().FitToPage()) ? (preview.RulerTopHost().Minimum() - preview.RulerTopHost().BottomMargin()) : (preview.RulerTopHost().LeftMargin() - preview.RulerTopHost().Minimum()));
        // The offset as a fraction of the ruler span, scaled to the header band width and
        // truncated to an int. For example, LeftMargin 100, BottomMargin 0, Minimum 25, not
        // FitToPage and Width 200 gives 25/100*200 = 50.
        int shift = (int)(crossOffset / (preview.RulerTopHost().LeftMargin() - preview.RulerTopHost().BottomMargin()) * preview.HeaderBandHost().Width());
        if (shift != 0)
        {
            // The offset line is drawn from the unshifted corners, before they are moved below.
            axis.MajorAxis().DrawLine(corners[0].X, corners[0].Y - shift, corners[1].X, corners[1].Y - shift);
        }
        if (preview.BorderSize() >= 0)
        {
            axis.MajorAxis().DrawLine(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);
        }
        // With NextToAxis, the corners are moved onto the offset line, so every label rectangle
        // computed later follows that line rather than the base line.
        if (axis.Scaling() == Alignment6.NextToAxis)
        {
            corners[0].Y -= shift;
            corners[1].Y -= shift;
        }
        preview.PageListHost();
        ItemTextFormat format = axis.Painter();
        ArrayList items = preview.PageListHost().PrimaryList;
        // The label gap starts at the font's point size and grows by the column and row counts
        // when labels are shown at all.
        float gap = axis.Painter().GetPointSize();
        if (axis.Scaling() != Alignment6.None)
        {
            gap += axis.ColumnCount() + axis.RowCount();
        }
        double angle;
        // The angle lies between 0 and pi/2 and only picks the layout. A vertical line gets pi/2
        // directly, so the division is never done with a zero width.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2.0;
        }
        else
        {
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int first = (int)axis.LeftMargin();
        int last = (int)axis.BottomMargin();
        ValueRange range = axis.Kind();
        bool betweenTicks = axis.IsBetweenCategories() || preview.IsPrinting();
        int count;
        // Between ticks, each label fills a slot, so one more slot is needed than the unit
        // difference. For example, a difference of 4 gives 5 slots.
        if (betweenTicks)
        {
            count = GetUnitDifference(range, first, last, axis.Owner2().IsDirty()) + 1;
        }
        else
        {
            count = GetUnitDifference(range, first, last, axis.Owner2().IsDirty());
            // On ticks, the count is kept at least 1 so that the step division below never divides
            // by zero.
            if (count == 0)
            {
                count = 1;
            }
        }
        // Signed step per slot. It is negative when the line runs right to left or upward, and the
        // layout branches below test these signs.
        float stepX = (float)(corners[1].X - corners[0].X) / count;
        float stepY = (float)(corners[1].Y - corners[0].Y) / count;
        ArrayList values = axis.values;
        for (int index = 0; index < values.Count; index++)
        {
            int valueIndex = index;
            // With FitToPage the labels are filled in reverse: position index shows value
            // Count-1-index.
            if (axis.FitToPage())
            {
                valueIndex = values.Count - 1 - index;
            }
            int value = Convert.ToInt32(axis.values[index]);
            GetUnitDifference(range, value, last, axis.Owner2().IsDirty());
            string text = "";
            Color color = format.ForeColor();
            if (valueIndex < axis.values.Count)
            {
                text = FormatAxisValue(axis, axis.values[valueIndex]);
                color = CellTextRenderer.PickHighlightColor(axis.values[valueIndex], format.Caption(), color);
                // Auto text uses the matching PrimaryList item's name as the number format and its
                // HasValue flag. Missing items fall back to an empty format and false.
                if (format.IsAutoText && items.Count > 0)
                {
                    string numberFormat = ((valueIndex < items.Count) ? ((ModelNode)items[valueIndex]).GetName() : "");
                    bool hasValue = ((valueIndex < items.Count) ? ((ModelNode)items[valueIndex]).HasValue() : false);
                    text = CellTextRenderer.FormatValue(preview.RendererHost(), axis.values[valueIndex], numberFormat, hasValue);
                    color = CellTextRenderer.PickHighlightColor(axis.values[valueIndex], numberFormat, color);
                }
            }
            // With no label placement the text is still worked out, but nothing is drawn for it.
            if (axis.Scaling() == Alignment6.None)
            {
                continue;
            }
            // If no branch below matches, the rectangle stays empty at the origin.
            RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
            if (betweenTicks)
            {
                if (preview.BorderSize() >= 0)
                {
                    // On a horizontal line the label fills its slot below the line. With a
                    // negative step the slot's left edge is the far end. For example, X0 300,
                    // stepX -50, index 0 gives X 250 and width 50.
                    if (corners[0].Y == corners[1].Y)
                    {
                        bounds.X = ((stepX < 0f) ? (corners[0].X + (index + 1) * stepX) : (corners[0].X + index * stepX));
                        bounds.Y = corners[0].Y + gap;
                        bounds.Width = Math.Abs(stepX);
                        bounds.Height = axis.topMargin;
                    }
                    else if (angle <= Math.PI / 4.0)
                    {
                        bounds.X = ((stepX < 0f) ? (corners[0].X + (index + 1) * stepX) : (corners[0].X + index * stepX));
                        bounds.Y = ((stepY > 0f) ? (corners[0].Y + (index + 1) * stepY) : (corners[0].Y + index * stepY));
                        bounds.Width = axis.leftMargin;
                        bounds.Height = axis.topMargin;
                    }
                    else
                    {
                        // On a steep line, the sign of stepX*stepY puts the label right of the
                        // line (gap times sin) or left of it (also minus the label width). The
                        // next Y lines centre it vertically in the slot.
                        bounds.X = ((stepY > 0f) ? (corners[0].X + index * stepX) : (corners[0].X + (index + 1) * stepX));
                        bounds.X = ((stepX * stepY <= 0f) ? (bounds.X + gap * (float)Math.Sin(angle)) : (bounds.X - gap * (float)Math.Sin(angle) - axis.leftMargin));
                        bounds.Y = ((stepY > 0f) ? (corners[0].Y + index * stepY) : (corners[0].Y + (index + 1) * stepY));
                        bounds.Y += (Math.Abs(stepY) - axis.topMargin) * (float)Math.Sin(angle) / 2f;
                        bounds.Width = axis.leftMargin;
                        bounds.Height = axis.topMargin;
                    }
                }
                else if (crossOffset != 0.0 && axis.Scaling() == Alignment6.NextToAxis)
                {
                    // With no border but a nonzero offset and NextToAxis, the same slot layout is
                    // mirrored so that labels sit above the line by the gap.
                    if (corners[0].Y == corners[1].Y)
                    {
                        bounds.X = ((stepX > 0f) ? (corners[0].X + index * stepX) : (corners[0].X + (index + 1) * stepX));
                        bounds.Y = corners[0].Y - axis.topMargin - gap;
                        bounds.Width = axis.leftMargin;
                        bounds.Height = axis.topMargin;
                    }
                    else if (angle <= Math.PI / 4.0)
                    {
                        bounds.X = ((stepX < 0f) ? (corners[0].X + (index + 1) * stepX) : (corners[0].X + index * stepX));
                        bounds.Y = ((stepY < 0f) ? (corners[0].Y + (index + 1) * stepY) : (corners[0].Y + index * stepY));
                        bounds.Y -= axis.topMargin;
                        bounds.Width = axis.leftMargin;
                        bounds.Height = axis.topMargin;
                    }
                    else
                    {
                        bounds.X = ((stepY < 0f) ? (corners[0].X + index * stepX) : (corners[0].X + (index + 1) * stepX));
                        bounds.X = ((stepX * stepY >= 0f) ? (bounds.X + gap * (float)Math.Sin(angle)) : (bounds.X - gap * (float)Math.Sin(angle) - axis.leftMargin));
                        bounds.Y = ((stepY < 0f) ? (corners[0].Y + index * stepY) : (corners[0].Y + (index + 1) * stepY));
                        bounds.Y -= (Math.Abs(stepY) - axis.topMargin) * (float)Math.Sin(angle) / 2f;
                        bounds.Y -= axis.topMargin;
                        bounds.Width = axis.leftMargin;
                        bounds.Height = axis.topMargin;
                    }
                }
            }
            else if (preview.BorderSize() >= 0)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    // On-tick labels are centred on the tick. For example, X0 100, stepX 50, index
                    // 2 gives tick 200, X 175 and width 50.
                    bounds.X = ((stepX < 0f) ? (corners[0].X + index * stepX + stepX / 2f) : (corners[0].X + index * stepX - stepX / 2f));
                    bounds.Y = corners[0].Y + gap;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.topMargin;
                }
                else if (angle <= Math.PI / 4.0)
                {
                    bounds.X = corners[0].X + index * stepX - Math.Abs(stepX) / 2f;
                    bounds.Y = corners[0].Y + index * stepY + gap;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.topMargin;
                }
                else
                {
                    // A steep line starts at the tick's X and then steps aside by gap times sin,
                    // as in the between-ticks case. Y is centred on the tick by half the label
                    // height.
                    bounds.X = corners[0].X + index * stepX;
                    bounds.X = ((stepX * stepY <= 0f) ? (bounds.X + gap * (float)Math.Sin(angle)) : (bounds.X - gap * (float)Math.Sin(angle) - axis.leftMargin));
                    bounds.Y = corners[0].Y + index * stepY - axis.topMargin / 2f;
                    bounds.Width = axis.leftMargin;
                    bounds.Height = axis.topMargin;
                }
            }
            else if (crossOffset != 0.0 && axis.Scaling() == Alignment6.NextToAxis)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    // Mirror of the on-tick layout, placed above the offset line.
                    bounds.X = ((stepX > 0f) ? (corners[0].X + index * stepX - stepX / 2f) : (corners[0].X + index * stepX + stepX / 2f));
                    bounds.Y = corners[0].Y - axis.topMargin - gap;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.topMargin;
                }
                else if (angle <= Math.PI / 4.0)
                {
                    bounds.X = corners[0].X + index * stepX - Math.Abs(stepX) / 2f;
                    bounds.Y = corners[0].Y + index * stepY;
                    bounds.Y -= axis.topMargin + gap;
                    bounds.Width = Math.Abs(stepX);
                    bounds.Height = axis.topMargin;
                }
                else
                {
                    bounds.X = ((stepY < 0f) ? (corners[0].X + index * stepX) : (corners[0].X + index * stepX));
                    bounds.X = ((stepX * stepY >= 0f) ? (bounds.X + gap * (float)Math.Sin(angle)) : (bounds.X - gap * (float)Math.Sin(angle) - axis.leftMargin));
                    bounds.Y = corners[0].Y + index * stepY - axis.topMargin / 2f;
                    bounds.Width = axis.leftMargin;
                    bounds.Height = axis.topMargin;
                }
            }
            // Rounded to whole pixels and centred both ways within the rectangle.
            DrawRotatedText(canvas, Rectangle.Round(bounds), text, format.Depth(), format.Font(), color, PatternKind.Center, PatternKind.Center);
        }
        // Tick marks get the same shift, so they line up with the offset line.
        DrawRotatedTickMarks(canvas, axis, shift);
    }
}
