/*
 * Draws tick marks along an axis segment whose two endpoints come from LayoutPlanner, spacing them
 * evenly from a tick count. Major ticks sit at whole steps and minor ticks at half steps, with
 * lengths from ColumnCount and RowCount. The side each tick is drawn on comes from TickAlignment
 * or PrintRange, flipped by the sign of BorderSize or by the band ShadowSize falls in. A nearly
 * horizontal segment gets vertical ticks and a steeper one gets horizontal ticks. When offset is
 * positive, the whole pass is repeated with the segment shifted up by offset.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    private static void DrawDashedLine(Canvas canvas, LogarithmicAxis axis, int offset, int count)
    {
        // The same preview supplies the corners and the BorderSize and ShadowSize values that pick
        // the tick side later on.
        PagePreview preview = axis.Owner2();
        preview.HeaderBandHost();

        // When both the major style and the minor style are None there are no ticks to draw.
        if (axis.TickAlignment() == PaneKind.None && axis.PrintRange() == PaneKind.None)
        {
            return;
        }

        // Every tick, major or minor, is drawn through MajorAxis, so without a visible line
        // nothing is drawn.
        if (!axis.MajorAxis().HasVisibleLine())
        {
            return;
        }

        // Picks whether count is used as the number of intervals directly or as count - 1, which
        // changes the spacing.
        bool useFullCount;
        if (axis.IsBetweenCategories())
        {
            useFullCount = true;
        }
        else
        {
            useFullCount = axis.Owner2().IsPrinting();
        }

        PointF[] corners;
        // ComputeRotatedCorners serves every mode except Line. The Line path takes its endpoints
        // from ComputeEndpoints and always uses the full count.
        if (axis.Mode2() != ElementKind.Line)
        {
            corners = LayoutPlanner.ComputeRotatedCorners(preview);
        }
        else
        {
            corners = LayoutPlanner.ComputeEndpoints(preview);
            useFullCount = true;
        }

        double angle;
        // Equal X values mean a vertical segment, so the angle is set to 90 degrees without
        // dividing by a zero width.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2.0;
        }
        else
        {
            // Only the absolute slope is used, so the angle stays between 0 and 90 degrees
            // whatever direction the segment runs. For corners (0,0) and (10,20) the slope is 2,
            // giving about 63 degrees and the steep branch.
            angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }

        int steps;
        // Example: with count 5 the full count gives 5 steps and the other case gives 4. With
        // count 1 the reduced case would give 0, so it is raised to 1 to keep the step division
        // below finite.
        if (useFullCount)
        {
            steps = count;
        }
        else
        {
            steps = count - 1;
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // When BorderSize is negative and an offset is given, the segment is shifted up once
        // before drawing and offset is cleared, so the loop makes a single pass instead of two.
        if (preview.BorderSize() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: once at the given position and, if offset is still positive, once
        // more shifted up by offset.
        while (true)
        {
            PointF start;
            PointF end;

            // At 45 degrees or less the segment is treated as horizontal. Ticks are vertical
            // strokes above or below it, and the tick loops test X against the endpoints.
            if (angle <= Math.PI / 4.0)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                // Cross puts major ticks on both sides. Inside and Outside pick opposite sides,
                // and a negative BorderSize swaps which side each one means.
                switch (axis.TickAlignment())
                {
                    case PaneKind.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case PaneKind.Inside:
                        if (preview.BorderSize() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case PaneKind.Outside:
                        if (preview.BorderSize() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // FitToPage reverses the walk so ticks start from the second corner. The loop
                // tests below accept either direction.
                if (axis.FitToPage())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }

                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                // A zero-length segment would leave the position inside the range forever, so
                // nothing is drawn.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float posX = start.X;
                float posY = start.Y;
                // Keeps going while the position lies between the endpoints in either direction.
                // The rounded comparisons still accept a last tick that float error put just past
                // an endpoint.
                while ((start.X <= posX && posX <= end.X)
                    || (start.X >= posX && posX >= end.X)
                    || Math.Round((double)posX) == Math.Round((double)start.X)
                    || Math.Round((double)posX) == Math.Round((double)end.X))
                {
                    if (majorAbove)
                    {
                        // Major ticks are ColumnCount units long and start at the segment.
                        axis.MajorAxis().DrawLine(posX, posY - axis.ColumnCount(), posX, posY);
                    }
                    if (majorBelow)
                    {
                        axis.MajorAxis().DrawLine(posX, posY, posX, posY + axis.ColumnCount());
                    }
                    // Each major tick is FirstPageNumber whole steps from the previous one. For
                    // (0,0) to (100,0) with 4 steps and FirstPageNumber 1, ticks fall at X = 0,
                    // 25, 50, 75 and 100.
                    posX += axis.FirstPageNumber() * stepX;
                    posY += axis.FirstPageNumber() * stepY;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                // Same side rules as for major ticks, but driven by PrintRange.
                switch (axis.PrintRange())
                {
                    case PaneKind.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case PaneKind.Inside:
                        if (preview.BorderSize() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case PaneKind.Outside:
                        if (preview.BorderSize() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // Minor ticks start half a major spacing in. With the example above they fall at
                // 12.5, 37.5, 62.5 and 87.5, and 112.5 ends the loop.
                posX = start.X + axis.FirstPageNumber() * stepX / 2f;
                posY = start.Y + axis.FirstPageNumber() * stepY / 2f;
                while ((start.X <= posX && posX <= end.X)
                    || (start.X >= posX && posX >= end.X)
                    || Math.Round((double)posX) == Math.Round((double)start.X)
                    || Math.Round((double)posX) == Math.Round((double)end.X))
                {
                    if (minorAbove)
                    {
                        // Minor ticks use RowCount as their length.
                        axis.MajorAxis().DrawLine(posX, posY - axis.RowCount(), posX, posY);
                    }
                    if (minorBelow)
                    {
                        axis.MajorAxis().DrawLine(posX, posY, posX, posY + axis.RowCount());
                    }

                    // With no major ticks, a minor tick is also placed one half step further on,
                    // at each major position. In the example this adds 25, 50, 75 and 100.
                    if (axis.TickAlignment() == PaneKind.None)
                    {
                        posX += axis.FirstPageNumber() * stepX / 2f;
                        posY += axis.FirstPageNumber() * stepY / 2f;
                        if ((start.X <= posX && posX <= end.X)
                            || (start.X >= posX && posX >= end.X)
                            || Math.Round((double)posX) == Math.Round((double)start.X)
                            || Math.Round((double)posX) == Math.Round((double)end.X))
                        {
                            if (minorAbove)
                            {
                                axis.MajorAxis().DrawLine(posX, posY - axis.RowCount(), posX, posY);
                            }
                            if (minorBelow)
                            {
                                axis.MajorAxis().DrawLine(posX, posY, posX, posY + axis.RowCount());
                            }
                        }
                        // Steps back by the extra half step so the full step below stays on the
                        // half-step grid.
                        posX -= axis.FirstPageNumber() * stepX / 2f;
                        posY -= axis.FirstPageNumber() * stepY / 2f;
                    }

                    posX += axis.FirstPageNumber() * stepX;
                    posY += axis.FirstPageNumber() * stepY;
                }
            }
            else
            {
                // Above 45 degrees the segment is treated as vertical. Ticks are horizontal
                // strokes to its right or left, and the loops test Y instead of X.
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.TickAlignment())
                {
                    case PaneKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case PaneKind.Inside:
                        // The side depends on ShadowSize. Inside draws right below 90, left from
                        // 90 to 224, right from 225 to 269 and left from 270 up. Outside is the
                        // mirror image.
                        if (preview.ShadowSize() < 90)
                        {
                            majorRight = true;
                        }
                        else if (preview.ShadowSize() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (preview.ShadowSize() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case PaneKind.Outside:
                        if (preview.ShadowSize() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (preview.ShadowSize() < 225)
                        {
                            majorRight = true;
                        }
                        else if (preview.ShadowSize() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (axis.FitToPage())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }

                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float posX = start.X;
                float posY = start.Y;
                // Same inclusive range and rounding test as the shallow branch, applied to Y
                // because X may barely change along a steep segment.
                while ((start.Y <= posY && posY <= end.Y)
                    || (start.Y >= posY && posY >= end.Y)
                    || Math.Round((double)posY) == Math.Round((double)start.Y)
                    || Math.Round((double)posY) == Math.Round((double)end.Y))
                {
                    if (majorRight)
                    {
                        // Right-side major ticks run from the segment to posX + ColumnCount, and
                        // left-side ones end at the segment.
                        axis.MajorAxis().DrawLine(posX, posY, posX + axis.ColumnCount(), posY);
                    }
                    if (majorLeft)
                    {
                        axis.MajorAxis().DrawLine(posX - axis.ColumnCount(), posY, posX, posY);
                    }
                    posX += axis.FirstPageNumber() * stepX;
                    posY += axis.FirstPageNumber() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                // Minor side rules follow the same ShadowSize bands, driven by PrintRange.
                switch (axis.PrintRange())
                {
                    case PaneKind.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case PaneKind.Inside:
                        if (preview.ShadowSize() < 90)
                        {
                            minorRight = true;
                        }
                        else if (preview.ShadowSize() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (preview.ShadowSize() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case PaneKind.Outside:
                        if (preview.ShadowSize() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (preview.ShadowSize() < 225)
                        {
                            minorRight = true;
                        }
                        else if (preview.ShadowSize() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // Minor ticks again start half a major spacing from the start point.
                posX = start.X + axis.FirstPageNumber() * stepX / 2f;
                posY = start.Y + axis.FirstPageNumber() * stepY / 2f;
                while ((start.Y <= posY && posY <= end.Y)
                    || (start.Y >= posY && posY >= end.Y)
                    || Math.Round((double)posY) == Math.Round((double)start.Y)
                    || Math.Round((double)posY) == Math.Round((double)end.Y))
                {
                    if (minorRight)
                    {
                        axis.MajorAxis().DrawLine(posX, posY, posX + axis.RowCount(), posY);
                    }
                    if (minorLeft)
                    {
                        axis.MajorAxis().DrawLine(posX - axis.RowCount(), posY, posX, posY);
                    }

                    // As in the shallow branch, when major ticks are None the minor ticks also
                    // cover the major positions.
                    if (axis.TickAlignment() == PaneKind.None)
                    {
                        posX += axis.FirstPageNumber() * stepX / 2f;
                        posY += axis.FirstPageNumber() * stepY / 2f;
                        if ((start.Y <= posY && posY <= end.Y)
                            || (start.Y >= posY && posY >= end.Y)
                            || Math.Round((double)posY) == Math.Round((double)start.Y)
                            || Math.Round((double)posY) == Math.Round((double)end.Y))
                        {
                            if (minorRight)
                            {
                                axis.MajorAxis().DrawLine(posX, posY, posX + axis.RowCount(), posY);
                            }
                            if (minorLeft)
                            {
                                axis.MajorAxis().DrawLine(posX - axis.RowCount(), posY, posX, posY);
                            }
                        }
                        // Undoes the half step before the regular full step.
                        posX -= axis.FirstPageNumber() * stepX / 2f;
                        posY -= axis.FirstPageNumber() * stepY / 2f;
                    }

                    posX += axis.FirstPageNumber() * stepX;
                    posY += axis.FirstPageNumber() * stepY;
                }
            }

            // With no offset left, the single pass is complete.
            if (offset <= 0)
            {
                return;
            }

            // Shifts both corners up by offset for the second pass and clears offset so the loop
            // ends after it.
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }
}
