/*
 * Draws the tick labels of a category axis, then its tick dashes and any multi-level category rows
 * below them. DrawLabels takes the two label-line corners from the owning chart and shifts the
 * axis line and high-positioned labels by the cross axis's crossing value. It then splits the
 * segment between the corners into equal steps. For each category it formats the value, using the
 * per-item format when source linked, and skips indexes that are off the label interval. It places
 * a box by between-tick or on-tick layout and by whether the line is horizontal, shallow or steep,
 * then draws the text. Hidden headers return at once and series axes go to LayoutSegmentLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisGridPainter
{
    /// <summary>
    /// count is the number of category positions along the line; bounds and isSecondary are only
    /// passed on to text measurement and LayoutColumns.
    /// </summary>
    internal static void DrawLabels(Canvas context, AxisScale3 axis, int count, Rectangle bounds, bool isSecondary)
    {
        // Returning here also skips DrawDashes and the multi-level rows.
        if (axis.GetOwner().HeaderAccess().IsHidden())
            return;
        if (axis.GetAxisKind() == Orientation2.Series)
        {
            LayoutSegmentLabels(context, axis);
            return;
        }

        PageRenderer2 chart = axis.GetOwner();
        chart.HeaderStyle();
        // corners[0] and corners[1] are the two ends of the label line, and every box below is
        // measured from them.
        PointF[] corners = LayoutEngine.GetRotatedLabelCorners(chart);
        AxisScale3 crossAxis = chart.TopMargin();
        double maximum = crossAxis.GetMaximum();
        double minimum = crossAxis.GetMinimum();
        double crossValue = crossAxis.GetCrossesAt();
        bool crossesAtMaximum = false;
        // When the cross axis crosses at its maximum, the High placement branches further down are
        // not taken.
        if (crossAxis.GetCrossesAtMode() == crossAxis.GetMaximumMode())
            crossesAtMaximum = true;
        // For a reversed cross axis the crossing is measured from the maximum: max 100, cross 25
        // gives 75, so a height of 200 yields a shift of 150.
        if (crossAxis.IsReversed())
            crossValue = maximum - crossValue;
        else
            crossValue -= minimum;
        // Converts the crossing value into a pixel shift along the plot height. Example: min 0,
        // max 100, cross 25, height 200 gives shift 50. A zero range (max equal to min) gives no
        // shift.
        int shift = maximum == minimum ? 0 : (int)(crossValue / (maximum - minimum) * chart.HeaderStyle().GetHeight());
        // Screen Y grows downward, so subtracting the shift moves the axis line up.
        if (shift != 0)
            axis.GetAxisLine().SetPoints(corners[0].X, corners[0].Y - shift, corners[1].X, corners[1].Y - shift);
        // When Gap is zero or more, the line is reset to the unshifted corners, which overrides
        // the shift set just above.
        if (chart.Gap() >= 0)
            axis.GetAxisLine().SetPoints(corners[0].X, corners[0].Y, corners[1].X, corners[1].Y);
        // High labels follow the shifted line, and the moved corners also feed the step sizes and
        // the top used for level rows.
        if (axis.GetTickLabelPosition() == Orientation.High)
        {
            corners[0].Y -= shift;
            corners[1].Y -= shift;
        }

        chart.Sheets();
        LabelStyle style = axis.GetLabelStyle();
        ArrayList items = chart.Sheets().GetItems();
        float offset = axis.GetLabelStyle().GetOffset();
        // Adding the tick length and line width keeps the labels clear of the tick marks.
        if (axis.GetTickLabelPosition() != Orientation.None)
            offset += axis.GetTickLength() + axis.GetLineWidth();
        bool betweenTicks = axis.IsBetweenCategories() || chart.IsLayoutDirty();

        int divisions;
        // Between ticks, each category gets its own slot, so 5 categories make 5 divisions. On
        // ticks, labels sit on the 4 gaps' end points, and a single category is forced to 1
        // division so the steps stay finite.
        if (betweenTicks)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
                divisions = 1;
        }

        double angle;
        // A vertical line gets 90 degrees; otherwise the acute angle from horizontal is used. It
        // picks shallow (45 degrees or less) or steep layout and scales the offset by its sine.
        if (corners[1].X == corners[0].X)
            angle = Math.PI / 2;
        else
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        // Example: corners at X 100 and 400 with 3 divisions give stepX 100. The steps are
        // negative when corners[1] lies left of or above corners[0].
        float stepX = (corners[1].X - corners[0].X) / divisions;
        float stepY = (corners[1].Y - corners[0].Y) / divisions;
        // anchor is only set in the horizontal between-tick case, which is the only case that uses
        // angled drawing.
        PointF anchor = PointF.Empty;

        for (int index = 0; index < count; index++)
        {
            // index fixes the position on the line and itemIndex picks the value. On a reversed
            // axis with 4 categories, position 0 shows item 3.
            int itemIndex = index;
            if (axis.IsReversed())
                itemIndex = count - 1 - index;

            string text = "";
            Color color = style.GetColor();
            // Positions past the end of CategoryValues keep empty text and the style color.
            if (itemIndex < axis.CategoryValues.Count)
            {
                text = FormatCellValue(axis, axis.CategoryValues[itemIndex]);
                color = CellTextRenderer.ChooseTextColor(axis.CategoryValues[itemIndex], style.GetNumberFormat(), color);
                if (style.IsSourceLinked() && items.Count > 0)
                {
                    // Items beyond the linked item list fall back to an empty format and no
                    // linking.
                    string format = itemIndex < items.Count ? ((LabelItem)items[itemIndex]).GetNumberFormat() : "";
                    bool linked = itemIndex < items.Count && ((LabelItem)items[itemIndex]).IsSourceLinked();
                    text = CellTextRenderer.FormatValue(chart.PrintOptions(), axis.CategoryValues[itemIndex], format, linked);
                    color = CellTextRenderer.ChooseTextColor(axis.CategoryValues[itemIndex], format, color);
                }
            }

            // The filter uses itemIndex, so an interval of 2 shows categories 0, 2, 4 whatever the
            // direction.
            if (axis.GetTickLabelPosition() == Orientation.None || itemIndex % axis.GetLabelInterval() != 0)
                continue;

            RectangleF box = new RectangleF(0f, 0f, 0f, 0f);
            bool horizontal = false;
            // Between ticks, a box spans one slot from index to index+1. When the step is
            // negative, (index+1)*step gives the slot's left edge. With stepX 100 from X 100,
            // index 1 spans 200 to 300 and anchors at 250.
            if (betweenTicks)
            {
                if (chart.Gap() >= 0)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        box.X = stepX < 0f ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX;
                        box.Y = corners[0].Y + offset;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                        horizontal = true;
                        anchor.X = stepX < 0f ? box.X - stepX / 2f : box.X + stepX / 2f;
                        anchor.Y = box.Y;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        box.X = stepX < 0f ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX;
                        box.Y = stepY > 0f ? corners[0].Y + (index + 1) * stepY : corners[0].Y + index * stepY;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else
                    {
                        box.X = stepY > 0f ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                        // In steep layout, the sign of stepX*stepY decides the side: zero or
                        // negative moves the box right by the offset, and positive moves it left
                        // by the offset plus the label width.
                        box.X = stepX * stepY <= 0f ? box.X + offset * (float)Math.Sin(angle) : box.X - offset * (float)Math.Sin(angle) - axis.LabelWidth;
                        box.Y = stepY > 0f ? corners[0].Y + index * stepY : corners[0].Y + (index + 1) * stepY;
                        // This centres the label within the slot's vertical extent, scaled by the
                        // sine of the angle.
                        box.Y += (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
                        box.Width = axis.LabelWidth;
                        box.Height = axis.LabelHeight;
                    }
                }
                else if (!crossesAtMaximum && axis.GetTickLabelPosition() == Orientation.High)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        box.X = stepX > 0f ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                        box.Y = corners[0].Y - axis.LabelHeight - offset;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        box.X = stepX < 0f ? corners[0].X + (index + 1) * stepX : corners[0].X + index * stepX;
                        box.Y = stepY < 0f ? corners[0].Y + (index + 1) * stepY : corners[0].Y + index * stepY;
                        box.Y -= axis.LabelHeight;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else
                    {
                        box.X = stepY < 0f ? corners[0].X + index * stepX : corners[0].X + (index + 1) * stepX;
                        box.X = stepX * stepY >= 0f ? box.X + offset * (float)Math.Sin(angle) : box.X - offset * (float)Math.Sin(angle) - axis.LabelWidth;
                        box.Y = stepY < 0f ? corners[0].Y + index * stepY : corners[0].Y + (index + 1) * stepY;
                        box.Y -= (Math.Abs(stepY) - axis.LabelHeight) * (float)Math.Sin(angle) / 2f;
                        box.Y -= axis.LabelHeight;
                        box.Width = axis.LabelWidth;
                        box.Height = axis.LabelHeight;
                    }
                }
            }
            else
            {
                // On ticks, each box is centred on its tick. With stepX 100 from X 100, index 0
                // spans 50 to 150.
                if (chart.Gap() >= 0)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        box.X = stepX < 0f ? corners[0].X + index * stepX + stepX / 2f : corners[0].X + index * stepX - stepX / 2f;
                        box.Y = corners[0].Y + offset;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        box.X = corners[0].X + index * stepX - Math.Abs(stepX) / 2f;
                        box.Y = corners[0].Y + index * stepY + offset;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else
                    {
                        box.X = corners[0].X + index * stepX;
                        box.X = stepX * stepY <= 0f ? box.X + offset * (float)Math.Sin(angle) : box.X - offset * (float)Math.Sin(angle) - axis.LabelWidth;
                        // Half the label height is subtracted so the text centres vertically on
                        // the tick.
                        box.Y = corners[0].Y + index * stepY - axis.LabelHeight / 2f;
                        box.Width = axis.LabelWidth;
                        box.Height = axis.LabelHeight;
                    }
                }
                else if (!crossesAtMaximum && axis.GetTickLabelPosition() == Orientation.High)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        box.X = stepX > 0f ? corners[0].X + index * stepX - stepX / 2f : corners[0].X + index * stepX + stepX / 2f;
                        box.Y = corners[0].Y - axis.LabelHeight - offset;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else if (angle <= Math.PI / 4)
                    {
                        box.X = corners[0].X + index * stepX - Math.Abs(stepX) / 2f;
                        box.Y = corners[0].Y + index * stepY;
                        box.Y -= axis.LabelHeight + offset;
                        box.Width = Math.Abs(stepX);
                        box.Height = axis.LabelHeight;
                    }
                    else
                    {
                        box.X = corners[0].X + index * stepX;
                        box.X = stepX * stepY >= 0f ? box.X + offset * (float)Math.Sin(angle) : box.X - offset * (float)Math.Sin(angle) - axis.LabelWidth;
                        box.Y = corners[0].Y + index * stepY - axis.LabelHeight / 2f;
                        box.Width = axis.LabelWidth;
                        box.Height = axis.LabelHeight;
                    }
                }
            }

            int rotation = style.GetRotation();
            // Only the horizontal between-tick case sets horizontal, so angled text appears only
            // there; other rotations go through the box path.
            if (rotation != 0 && rotation != 90 && rotation != -90 && horizontal)
            {
                DrawAngledText(context, text, anchor, new SizeF(axis.LabelWidth, axis.LabelHeight), style.GetRotation(), style.GetFont(), color, axis.GetTextOrientation());
            }
            else
            {
                // The box keeps its width but takes the measured text height before drawing.
                Size size = TextMeasurer2.MeasureText(context, text, style.GetRotation(), style.GetFont(), box.Size, Alignment4.Center, Alignment4.Center);
                TextMeasurer2.FitText(context, text, style.GetFont(), new SizeF(box.Height, box.Width));
                box.Height = size.Height;
                DrawRotatedText(context, Rectangle.Round(box), text, style.GetRotation(), style.GetFont(), color, Alignment4.Center, Alignment4.Center);
            }
        }

        // Dashes are drawn after the labels and use the same shift and count.
        DrawDashes(context, axis, shift, count);
        ArrayList[] levels = chart.Sheets().GetItemLevels();
        chart.TopMargin().IsReversed();
        // top is corners[0].Y after any High shift, so level rows follow a shifted line.
        float top = corners[0].Y;
        Alignment4 alignment = Alignment4.BottomCenter;
        if (levels != null && levels.Length > 0 && items.Count > 0 && axis.GetTickLabelPosition() != Orientation.None)
        {
            IList firstLevel = levels[0];
            LabelItem first = (LabelItem)firstLevel[0];
            string firstText = CellTextRenderer.FormatValue(chart.PrintOptions(), first.GetValue(), first.GetNumberFormat(), first.IsSourceLinked());
            TextMeasurer2.MeasureText(axis.GetOwner().GetRenderContext(), firstText, 0, style.GetFont(), new SizeF(bounds.Width, bounds.Height), Alignment4.Center, Alignment4.Center);
            float left = axis.IsReversed() ? corners[1].X : corners[0].X;
            // Each level adds one offset below the line: top 300, offset 5, 2 levels and
            // ExtraSpacing 4 give 319.
            float levelTop = top + offset * (levels.Length + 1) + axis.ExtraSpacing;
            float baseline = top;
            bool nested = false;
            // Only a horizontal label line gets multi-level column rows.
            if (corners[0].Y == corners[1].Y)
                LayoutColumns(context, levels, left, levelTop, offset, nested, axis, (double)stepX, style, alignment, baseline, bounds, isSecondary);
        }
    }
}
