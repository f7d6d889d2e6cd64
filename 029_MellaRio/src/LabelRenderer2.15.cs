/*
 * Draws the major and minor tick marks of a chart axis along the run between two corner points
 * that ChartLayout computes from the chart data. The axis chooses which corners are used, how many
 * segments the run is cut into, and which side each tick falls on. The run's slope decides the
 * layout: vertical strokes stacked along a horizontal run, or horizontal strokes stacked along a
 * vertical one. Every stroke goes through LineStyleRenderer.DrawLineXY with the axis line style. A
 * positive offset means the whole set is drawn either once, shifted toward smaller Y, or twice,
 * first unshifted and then shifted.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer2
{
    /// <summary>
    /// count is the number of points along the axis. offset, when positive, is a Y distance for a
    /// shifted copy of the ticks. Returns without drawing when neither tick kind is enabled, when
    /// the line style is hidden, or when the corners give a zero step.
    /// </summary>
    private static void DrawDashPattern(Canvas context, AxisScale2 axis, int offset, int count)
    {
        ChartData chartData = axis.GetChartData();
        chartData.GetHeader();
        if (axis.GetMajorTickMark() == Direction.None && axis.GetMinorTickMark() == Direction.None)
        {
            return;
        }
        if (!axis.GetLineStyle().IsVisible())
        {
            return;
        }

        // With includeLastPoint the run is cut into count parts, otherwise into count minus one.
        // For example, count 4 over a width of 120 gives steps of 30 (points 0, 30, 60, 90, 120)
        // when included, and steps of 40 (points 0, 40, 80, 120) when not.
        bool includeLastPoint = axis.GetIsBetweenCategories() || axis.GetChartData().GetIsAutoScale();
        PointF[] corners;
        if (axis.GetScaleMode() != ScaleMode.Outer)
        {
            corners = ChartLayout.GetInnerCorners(chartData);
        }
        else
        {
            corners = ChartLayout.GetOuterCorners(chartData);
            // Outer scale mode always uses the count-part division, overriding the category and
            // auto-scale test above.
            includeLastPoint = true;
        }

        double angle;
        // Equal X values would divide by zero in the slope, so a vertical run is fixed at 90
        // degrees.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            // The absolute slope gives an angle from 0 to 90 degrees whatever the corner order;
            // corners (0,0) and (100,100) give 45.
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }
        int angleDegrees = ChartRenderHelper.RoundToNearestInt(180d * angle / Math.PI);
        // The rounded angle is compared with ChartRenderHelper.HeaderRowHeight. At or below it,
        // the run is treated as horizontal and ticks are stacked along X; above it, they are
        // stacked along Y.
        bool isHorizontal = !(angleDegrees > ChartRenderHelper.HeaderRowHeight);

        int segments;
        if (includeLastPoint)
        {
            segments = count;
        }
        else
        {
            segments = count - 1;
            // With count 1 the subtraction yields 0, and forcing 1 keeps the step division finite.
            if (segments == 0)
            {
                segments = 1;
            }
        }

        // With a negative margin, the shifted position replaces the unshifted one. The corners
        // move by offset now and offset is cleared, so the loop below makes only one pass.
        if (chartData.GetMargin() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: one pass at the current corners and, if offset is still positive, a
        // second pass after moving both corners toward smaller Y.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;
            float posX;
            float posY;

            if (isHorizontal)
            {
                bool majorUp = false;
                bool majorDown = false;
                // In and Out flip with the sign of the margin. In means up for a margin of zero or
                // more and down for a negative one, and Out is the reverse. Cross draws both
                // sides, and None leaves both false.
                switch (axis.GetMajorTickMark())
                {
                    case Direction.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case Direction.In:
                        if (chartData.GetMargin() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case Direction.Out:
                        if (chartData.GetMargin() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }

                // A reversed axis walks from corners[1] to corners[0], so ticks are counted from
                // the other end. When TickSpacing does not divide the segment count, the uneven
                // remainder lands on the opposite side.
                if (axis.GetIsReversed())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                stepX = (end.X - start.X) / segments;
                stepY = (end.Y - start.Y) / segments;
                // A zero step would never move the position out of range, so the loops below could
                // not end.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                posX = start.X;
                posY = start.Y;
                // Runs while posX lies between start and end in either direction, or rounds to the
                // same whole value as either end. This lets float drift still draw the end tick:
                // with start 0, end 100 and 3 segments, three steps of 33.33 may sum to 100.00001,
                // which is outside the range but rounds to 100.
                while ((start.X <= posX && posX <= end.X)
                    || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X)
                    || Math.Round(posX) == Math.Round(end.X))
                {
                    if (majorUp)
                    {
                        // Up ticks span from posY minus the major length to posY; down ticks span
                        // from posY to posY plus that length.
                        LineStyleRenderer.DrawLineXY(context, posX, posY - axis.GetMajorTickLength(), posX, posY, axis.GetLineStyle());
                    }
                    if (majorDown)
                    {
                        LineStyleRenderer.DrawLineXY(context, posX, posY, posX, posY + axis.GetMajorTickLength(), axis.GetLineStyle());
                    }
                    // Major ticks fall every TickSpacing segments. For example, TickSpacing 2 with
                    // steps of 30 puts them at 0, 60 and 120, and the next position, 180, ends the
                    // loop.
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }

                bool minorUp = false;
                bool minorDown = false;
                switch (axis.GetMinorTickMark())
                {
                    case Direction.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case Direction.In:
                        if (chartData.GetMargin() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case Direction.Out:
                        if (chartData.GetMargin() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }

                // Minor ticks start half a major interval in, so they sit midway between the major
                // positions.
                posX = start.X + axis.GetTickSpacing() * stepX / 2f;
                posY = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while ((start.X <= posX && posX <= end.X)
                    || (start.X >= posX && posX >= end.X)
                    || Math.Round(posX) == Math.Round(start.X)
                    || Math.Round(posX) == Math.Round(end.X))
                {
                    if (minorUp)
                    {
                        LineStyleRenderer.DrawLineXY(context, posX, posY - axis.GetMinorTickLength(), posX, posY, axis.GetLineStyle());
                    }
                    if (minorDown)
                    {
                        LineStyleRenderer.DrawLineXY(context, posX, posY, posX, posY + axis.GetMinorTickLength(), axis.GetLineStyle());
                    }
                    // Without major ticks, a minor tick is also drawn half an interval further on,
                    // where a major tick would sit. The position is then moved back so the
                    // full-interval step below stays aligned. With TickSpacing 1 and step 30 this
                    // draws at 15, 30, 45, 60 and so on, and the start point itself gets no tick.
                    if (axis.GetMajorTickMark() == Direction.None)
                    {
                        posX += axis.GetTickSpacing() * stepX / 2f;
                        posY += axis.GetTickSpacing() * stepY / 2f;
                        // The extra position is range-checked on its own, since it can pass the
                        // end while the midpoint did not.
                        if ((start.X <= posX && posX <= end.X)
                            || (start.X >= posX && posX >= end.X)
                            || Math.Round(posX) == Math.Round(start.X)
                            || Math.Round(posX) == Math.Round(end.X))
                        {
                            if (minorUp)
                            {
                                LineStyleRenderer.DrawLineXY(context, posX, posY - axis.GetMinorTickLength(), posX, posY, axis.GetLineStyle());
                            }
                            if (minorDown)
                            {
                                LineStyleRenderer.DrawLineXY(context, posX, posY, posX, posY + axis.GetMinorTickLength(), axis.GetLineStyle());
                            }
                        }
                        posX -= axis.GetTickSpacing() * stepX / 2f;
                        posY -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.GetMajorTickMark())
                {
                    case Direction.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Direction.In:
                        // For a vertical run, the side depends on rotation instead of margin. In
                        // points right when rotation is below 90 or from 225 up to 270, and left
                        // otherwise; Out is the mirror of this.
                        if (chartData.GetRotation() < 90)
                        {
                            majorRight = true;
                        }
                        else if (chartData.GetRotation() < 225 || chartData.GetRotation() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case Direction.Out:
                        if (chartData.GetRotation() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (chartData.GetRotation() < 225 || chartData.GetRotation() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (axis.GetIsReversed())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                stepX = (end.X - start.X) / segments;
                stepY = (end.Y - start.Y) / segments;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                posX = start.X;
                posY = start.Y;
                // Same loop as the horizontal case but bounded on Y, since X may not change along
                // a vertical run.
                while ((start.Y <= posY && posY <= end.Y)
                    || (start.Y >= posY && posY >= end.Y)
                    || Math.Round(posY) == Math.Round(start.Y)
                    || Math.Round(posY) == Math.Round(end.Y))
                {
                    if (majorRight)
                    {
                        // Right ticks span from posX to posX plus the major length; left ticks
                        // span the mirror distance and end at posX.
                        LineStyleRenderer.DrawLineXY(context, posX, posY, posX + axis.GetMajorTickLength(), posY, axis.GetLineStyle());
                    }
                    if (majorLeft)
                    {
                        LineStyleRenderer.DrawLineXY(context, posX - axis.GetMajorTickLength(), posY, posX, posY, axis.GetLineStyle());
                    }
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.GetMinorTickMark())
                {
                    case Direction.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Direction.In:
                        if (chartData.GetRotation() < 90)
                        {
                            minorRight = true;
                        }
                        else if (chartData.GetRotation() < 225 || chartData.GetRotation() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case Direction.Out:
                        if (chartData.GetRotation() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (chartData.GetRotation() < 225 || chartData.GetRotation() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // Minor placement, the extra tick when majors are absent, and the range checks
                // follow the horizontal branch, with Y taking the place of X.
                posX = start.X + axis.GetTickSpacing() * stepX / 2f;
                posY = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while ((start.Y <= posY && posY <= end.Y)
                    || (start.Y >= posY && posY >= end.Y)
                    || Math.Round(posY) == Math.Round(start.Y)
                    || Math.Round(posY) == Math.Round(end.Y))
                {
                    if (minorRight)
                    {
                        LineStyleRenderer.DrawLineXY(context, posX, posY, posX + axis.GetMinorTickLength(), posY, axis.GetLineStyle());
                    }
                    if (minorLeft)
                    {
                        LineStyleRenderer.DrawLineXY(context, posX - axis.GetMinorTickLength(), posY, posX, posY, axis.GetLineStyle());
                    }
                    if (axis.GetMajorTickMark() == Direction.None)
                    {
                        posX += axis.GetTickSpacing() * stepX / 2f;
                        posY += axis.GetTickSpacing() * stepY / 2f;
                        if ((start.Y <= posY && posY <= end.Y)
                            || (start.Y >= posY && posY >= end.Y)
                            || Math.Round(posY) == Math.Round(start.Y)
                            || Math.Round(posY) == Math.Round(end.Y))
                        {
                            if (minorRight)
                            {
                                LineStyleRenderer.DrawLineXY(context, posX, posY, posX + axis.GetMinorTickLength(), posY, axis.GetLineStyle());
                            }
                            if (minorLeft)
                            {
                                LineStyleRenderer.DrawLineXY(context, posX - axis.GetMinorTickLength(), posY, posX, posY, axis.GetLineStyle());
                            }
                        }
                        posX -= axis.GetTickSpacing() * stepX / 2f;
                        posY -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    posX += axis.GetTickSpacing() * stepX;
                    posY += axis.GetTickSpacing() * stepY;
                }
            }

            // No offset is left: either none was given, or the shifted pass has just been drawn.
            if (offset <= 0)
            {
                return;
            }
            // Both corners move by the same amount, which keeps the run's slope, so isHorizontal
            // stays valid for the second pass. Clearing offset ends the loop after that pass.
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }
}
