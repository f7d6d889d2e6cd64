/*
 * Draws an axis line and its item labels, using range values from the chart's right-section axis
 * to shift the line. LayoutLabels stops early when the chart outline's aekj is true. Otherwise it
 * turns the cross-axis crossing value into a pixel offset and draws the line at the outer corners,
 * plus a copy shifted by offset when that is nonzero. Each item in axis.nce gets an equal slot
 * along the line, and DrawRotatedText draws its label in a box placed below, above or beside the
 * line. DrawDashPattern runs last.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer2
{
    internal static void LayoutLabels(Canvas context, AxisScale2 axis)
    {
        if (axis.ncy().GetOutline().aekj())
        {
            return;
        }

        ChartData chart = axis.ncy();
        chart.GetHeader();
        PointF[] corners = ChartLayout.GetOuterCorners(chart);
        AxisScale2 crossAxis = chart.GetRightSection();
        double max = crossAxis.nde();
        double min = crossAxis.ndf();
        double cross = crossAxis.__nd4735e3a265e16eee03f5971();
        bool crossAtBound = false;
        if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n5f9c4ab08cac7457e9111a30())
        {
            crossAtBound = true;
        }

        // The crossing point is measured from max when the cross axis's
        // __n2c624232cdd221771294dfbb flag is set, otherwise from min.
        if (crossAxis.__n2c624232cdd221771294dfbb())
        {
            cross = max - cross;
        }
        else
        {
            cross -= min;
        }

        // Scales the crossing fraction to pixels and truncates it; with min 0, max 100, crossing
        // value 25 and fzz 200, this gives 50 unflagged and 150 flagged.
        int offset = (int)(cross / (max - min) * chart.GetHeader().fzz());
        if (offset != 0)
        {
            // Subtracting offset from Y moves the line up, since System.Drawing's Y grows
            // downward.
            LineStyleRenderer.DrawLineXY(context, corners[0].X, corners[0].Y - offset, corners[1].X, corners[1].Y - offset, axis.ndb());
        }

        if (chart.GetMargin() >= 0)
        {
            LineStyleRenderer.DrawLineXY(context, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, axis.ndb());
        }

        // Only NextToAxis labels follow the shifted line.
        if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.NextToAxis)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
        }

        chart.GetPictures();
        TextLabel label = axis.__ne7f6c011776e8db7cd330b54();
        chart.GetPictures().apav();
        float gap = axis.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();

        double angle;
        // A vertical line would divide by zero in the slope, so it gets π/2 directly; otherwise
        // angle is the arctangent of the absolute slope.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }

        int degrees = ChartRenderHelper.RoundToNearestInt(180d * angle / Math.PI);
        // Example: corners (0,100) and (100,0) give atan(1) = π/4, which rounds to 45 degrees, and
        // that is compared with HeaderRowHeight to choose the shallow layout.
        bool isShallow = degrees <= ChartRenderHelper.HeaderRowHeight;

        // A 300-pixel horizontal line with 6 items gives stepX 50, so label centres fall at 25,
        // 75, 125 and so on from corners[0].X.
        float stepX = (corners[1].X - corners[0].X) / axis.nce.Count;
        float stepY = (corners[1].Y - corners[0].Y) / axis.nce.Count;

        for (int index = 0; index < axis.nce.Count; index++)
        {
            int itemIndex = index;
            // Reversal changes which item is read, not its slot, so the first slot shows the last
            // item; the interval check below uses itemIndex, so the same items are labelled in
            // either order.
            if (axis.__n2c624232cdd221771294dfbb())
            {
                itemIndex = axis.nce.Count - 1 - index;
            }

            string text = FormatCellValue(axis, axis.nce[itemIndex]);
            if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
            {
                continue;
            }

            if (itemIndex % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF bounds = RectangleF.Empty;
            Alignment4 horizontal = Alignment4.Center;
            Alignment4 vertical = Alignment4.Center;

            // With a nonnegative margin, labels go under the line, top-aligned and gap below it,
            // when the line is horizontal or shallow.
            if (chart.GetMargin() >= 0)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    bounds.Y = corners[0].Y + gap;
                    vertical = Alignment4.Top;
                    bounds.Width = axis.nby;
                    bounds.Height = axis.nbz;
                }
                else if (isShallow)
                {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f;
                    bounds.Y += gap;
                    vertical = Alignment4.Top;
                    bounds.Width = axis.nby;
                    bounds.Height = axis.nbz;
                }
                else
                {
                    // For steep lines, shift moves the box sideways: nbz/2/tan(angle) lets its
                    // nearer corner, half a height from the slot centre, clear the slope, and
                    // gap/sin(angle) is the horizontal distance that leaves a perpendicular gap.
                    float shift = (float)(axis.nbz / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
                    // The signs of stepX and stepY give the line's direction, which decides the
                    // label's side and whether it is right- or left-aligned toward the line.
                    if (stepX > 0f && stepY > 0f)
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.nby;
                        horizontal = Alignment4.Right;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = Alignment4.Left;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.nby;
                        horizontal = Alignment4.Right;
                    }
                    else
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = Alignment4.Left;
                    }

                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f - axis.nbz / 2f;
                    bounds.Width = axis.nby;
                    bounds.Height = axis.nbz;
                }
            }
            else if (!crossAtBound && axis.__n6f4b6612125fb3a0daecd279() == Orientation.NextToAxis)
            {
                if (corners[0].Y == corners[1].Y)
                {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    bounds.Y = corners[0].Y - axis.nbz - gap;
                    vertical = Alignment4.Bottom;
                    bounds.Width = axis.nby;
                    bounds.Height = axis.nbz;
                }
                else if (isShallow)
                {
                    bounds.X = corners[0].X + index * stepX + stepX / 2f - axis.nby / 2f;
                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f;
                    bounds.Y -= gap;
                    bounds.Y -= axis.nbz;
                    vertical = Alignment4.Bottom;
                    bounds.Width = axis.nby;
                    bounds.Height = axis.nbz;
                }
                else
                {
                    float shift = (float)(axis.nbz / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
                    if (stepX > 0f && stepY < 0f)
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - shift - axis.nby;
                        horizontal = Alignment4.Right;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = Alignment4.Left;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f - axis.nby - shift;
                        horizontal = Alignment4.Right;
                    }
                    else
                    {
                        bounds.X = corners[0].X + index * stepX + stepX / 2f + shift;
                        horizontal = Alignment4.Left;
                    }

                    bounds.Y = corners[0].Y + index * stepY + stepY / 2f - axis.nbz / 2f;
                    bounds.Width = axis.nby;
                    bounds.Height = axis.nbz;
                }
            }

            // Bounds stay empty when neither branch applied, so those items are not drawn, and
            // zero-sized boxes are skipped too.
            if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
            {
                DrawRotatedText(context, Rectangle.Round(bounds), text, label.__nef2d127de37b942baad06145(), label.GetFont(), label.GetForeColor(), horizontal, vertical);
            }
        }

        DrawDashPattern(context, axis, offset, axis.nce.Count);
    }
}
