/*
 * Draws short tick marks along one axis line of a chart. It takes the axis's two rotated corner
 * points, uses their angle to decide whether the line is near horizontal or near vertical, and
 * walks from one corner to the other in equal steps. It makes a major pass and then a minor pass,
 * drawing perpendicular marks in the primary-axis line style. The layout's Fill kind picks the
 * sides for major marks and PrintRange picks them for minor marks, combined with either the legend
 * width's sign or ShadowSize bands. A positive offset moves both corners up by that amount, either
 * before a single pass or for a second pass.
 */
using System;
using System.Drawing;

internal partial struct CellRenderer3
{
    /// <summary>
    /// The offset is subtracted from the Y of both corners. When it is zero or negative, one pass
    /// is drawn at the corners as returned.
    /// </summary>
    private static void StrokeDashedPath(Canvas canvas, ChartLayout layout, int offset)
    {
        ChartView view = layout.Model();
        view.GetGridStyle();
        // If both pane kinds are None, every side flag below would stay false, so no mark could be
        // drawn.
        if (layout.Fill() == PaneKind.None && layout.PrintRange() == PaneKind.None)
        {
            return;
        }

        if (!layout.PrimaryAxis().HasMode())
        {
            return;
        }

        // Only corners[0] and corners[1] are used. They are the two ends of the axis line that the
        // marks are spaced along.
        PointF[] corners = ChartLabelLayout.GetRotatedCorners(view);
        double radians;
        // Equal X values mean a vertical line, so the slope division is skipped and the angle is
        // set to a right angle directly.
        if (corners[1].X == corners[0].X)
        {
            radians = Math.PI / 2;
        }
        else
        {
            // Taking the absolute slope keeps the angle between 0 and PI/2 whatever the line's
            // direction. For example, corners (0,0) and (100,-100) give atan(1), which is PI/4 or
            // 45 degrees.
            radians = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }

        // Degrees are always between 0 and 90 here. An angle equal to DrawingUtils.DefaultHeight
        // still counts as near horizontal.
        int degrees = DrawingUtils.RoundHalfUp(180d * radians / Math.PI);
        bool nearHorizontal = !(degrees > DrawingUtils.DefaultHeight);

        int left = (int)layout.LeftMargin();
        int bottom = (int)layout.BottomMargin();
        ValueRange range = layout.PrimaryUnit();
        // Inclusive placement adds one interval. For example, a unit difference of 3 gives 4
        // intervals, so there are 5 mark positions from end to end.
        bool inclusive = layout.IsBetweenCategories() || view.IsPrinting();

        int steps = GetUnitDifference(range, left, bottom, layout.Model().IsDirty());
        if (inclusive)
        {
            steps += 1;
        }

        // Zero steps would make the per-step float divisions below infinite or NaN, so at least
        // one interval is kept.
        if (steps == 0)
        {
            steps = 1;
        }

        // With a negative legend width, the shift is applied up front and offset is cleared. The
        // loop then draws only once, at the moved position.
        if (view.GetLegendWidth() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice, because offset is set to zero before any second iteration.
        while (true)
        {
            if (nearHorizontal)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                PaneKind majorKind = layout.Fill();
                // Cross puts marks on both sides. Inside and Outside pick opposite sides of each
                // other, flipped by the sign of the legend width.
                switch (majorKind)
                {
                    case PaneKind.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;

                    case PaneKind.Inside:
                        if (view.GetLegendWidth() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;

                    case PaneKind.None:
                        break;

                    case PaneKind.Outside:
                        if (view.GetLegendWidth() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                PointF start;
                PointF end;
                // FitToPage walks from corners[1] back to corners[0]. When the advance multiplier
                // is above one, this changes which end the marks line up with.
                if (layout.FitToPage())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }

                // The X and Y steps come from the same interval count and are scaled by the same
                // multiplier, so every mark point stays on the segment between the corners.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // The point is accepted while X lies between start and end in either direction. It
                // is also accepted when X rounds to either end, so a final point pushed slightly
                // past the end by float error is still drawn. For example, with start X 0, end X
                // 200 and 4 steps, marks fall at 0, 50, 100, 150 and 200.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (majorAbove)
                    {
                        // Major marks are LabelPrecision long. The above mark runs toward smaller
                        // Y and ends on the axis line.
                        LineStyleRenderer.DrawLineCoords(canvas, x, y - layout.LabelPrecision(), x, y, layout.PrimaryAxis());
                    }

                    if (majorBelow)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x, y, x, y + layout.LabelPrecision(), layout.PrimaryAxis());
                    }

                    // Each advance is the base step times a multiplier, so a major mark falls only
                    // every few intervals. A multiplier of zero is raised to one, so x and y always
                    // move.
                    x += stepX * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty()));
                    y += stepY * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty()));
                }

                bool minorAbove = false;
                bool minorBelow = false;
                // Minor marks repeat the same side rules, but they use PrintRange instead of Fill.
                PaneKind minorKind = layout.PrintRange();
                switch (minorKind)
                {
                    case PaneKind.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;

                    case PaneKind.Inside:
                        if (view.GetLegendWidth() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;

                    case PaneKind.None:
                        break;

                    case PaneKind.Outside:
                        if (view.GetLegendWidth() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // The minor pass restarts at the same end as the major pass, so both sets of marks
                // share the first point.
                x = start.X;
                y = start.Y;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (minorAbove)
                    {
                        // Minor marks are LabelDigits long, so their length can differ from the
                        // major marks.
                        LineStyleRenderer.DrawLineCoords(canvas, x, y - layout.LabelDigits(), x, y, layout.PrimaryAxis());
                    }

                    if (minorBelow)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x, y, x, y + layout.LabelDigits(), layout.PrimaryAxis());
                    }

                    // The minor advance passes PaperSource and RightMargin to AddUnits, where the
                    // major pass uses PaperSize and TopMargin. This lets the minor spacing differ
                    // from the major spacing.
                    x += stepX * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty()));
                    y += stepY * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty()));
                }
            }
            else
            {
                bool majorRight = false;
                bool majorLeft = false;
                // On a steep line the marks are horizontal. Their sides are chosen from ShadowSize
                // instead of the legend width.
                PaneKind majorKind = layout.Fill();
                switch (majorKind)
                {
                    case PaneKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;

                    case PaneKind.Inside:
                        // For Inside, values below 90 give right, 90 up to 225 give left, 225 up
                        // to 270 give right, and 270 or more give left. Outside uses the mirror of
                        // each band.
                        if (view.ShadowSize() < 90)
                        {
                            majorRight = true;
                        }
                        else if (view.ShadowSize() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (view.ShadowSize() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;

                    case PaneKind.None:
                        break;

                    case PaneKind.Outside:
                        if (view.ShadowSize() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (view.ShadowSize() < 225)
                        {
                            majorRight = true;
                        }
                        else if (view.ShadowSize() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                PointF start;
                PointF end;
                // The same FitToPage reversal applies as in the near-horizontal branch.
                if (layout.FitToPage())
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
                float x = start.X;
                float y = start.Y;
                // On a steep line the bounds test uses Y instead of X. It keeps the same rounding
                // allowance at both ends.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (majorRight)
                    {
                        // The right mark starts on the axis line and runs LabelPrecision toward
                        // larger X. The left mark ends on the line.
                        LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelPrecision(), y, layout.PrimaryAxis());
                    }

                    if (majorLeft)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelPrecision(), y, x, y, layout.PrimaryAxis());
                    }

                    x += stepX * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty()));
                    y += stepY * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSize(), (int)layout.TopMargin(), (int)layout.BottomMargin(), layout.Model().IsDirty()), (int)layout.BottomMargin(), layout.Model().IsDirty()));
                }

                bool minorRight = false;
                bool minorLeft = false;
                PaneKind minorKind = layout.PrintRange();
                switch (minorKind)
                {
                    case PaneKind.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;

                    case PaneKind.Inside:
                        if (view.ShadowSize() < 90)
                        {
                            minorRight = true;
                        }
                        else if (view.ShadowSize() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (view.ShadowSize() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;

                    case PaneKind.None:
                        break;

                    case PaneKind.Outside:
                        if (view.ShadowSize() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (view.ShadowSize() < 225)
                        {
                            minorRight = true;
                        }
                        else if (view.ShadowSize() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // The minor pass restarts at the start corner, as in the near-horizontal branch.
                x = start.X;
                y = start.Y;
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (minorRight)
                    {
                        // Minor marks here are horizontal and LabelDigits long. They are placed on
                        // the sides chosen from PrintRange.
                        LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelDigits(), y, layout.PrimaryAxis());
                    }

                    if (minorLeft)
                    {
                        LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelDigits(), y, x, y, layout.PrimaryAxis());
                    }

                    // The dirty flag is read once per step, so the X and Y advances use the same
                    // value.
                    bool dirty = layout.Model().IsDirty();
                    x += stepX * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), (int)layout.BottomMargin(), dirty), (int)layout.BottomMargin(), dirty));
                    y += stepY * System.Math.Max(1, GetUnitDifference(range, AddUnits(layout.PrimaryUnit(), layout.PaperSource(), (int)layout.RightMargin(), (int)layout.BottomMargin(), dirty), (int)layout.BottomMargin(), dirty));
                }
            }

            // With no remaining positive offset, all marks have been drawn.
            if (offset <= 0)
            {
                return;
            }

            // Both corners move up by the offset, and offset is cleared. The next iteration then
            // redraws every mark once at the moved position and exits.
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }
}
