/*
 * Draws major and minor tick marks along a line whose two ends come from the rotated corner points
 * of the axis's page preview. Lines at most 45 degrees from horizontal get vertical marks, and
 * steeper lines get horizontal ones. The marks are spaced by interval counts from
 * GetUnitDifference. Major marks follow TickAlignment and use ColumnCount as their length, and
 * minor marks follow PrintRange and use RowCount. A positive offset either shifts the line up once
 * before drawing or adds a second, shifted pass.
 */
using System;

using System.Drawing;

internal partial struct LabelRenderer
{
        /// <summary>
        /// Both major and minor marks are drawn through MajorAxis().DrawLine. At most two passes
        /// are drawn, depending on offset and the sign of the preview's border size.
        /// </summary>
        private static void DrawRotatedTickMarks(Canvas canvas, LogarithmicAxis axis, int offset)
        {
            PagePreview preview = axis.Owner2();
            preview.HeaderBandHost();

            // There is nothing to draw when neither major nor minor marks have a placement.
            if (axis.TickAlignment() == PaneKind.None && axis.PrintRange() == PaneKind.None)
                return;
            if (!axis.MajorAxis().HasVisibleLine())
                return;

            // Only corners[0] and corners[1] are read here; they are the two ends of the line that
            // is walked.
            PointF[] corners = LayoutPlanner.ComputeRotatedCorners(preview);

            double angle;
            // Equal X means a vertical line, whose slope would divide by zero, so the angle is set
            // to 90 degrees directly. Otherwise the angle is the arctangent of the absolute slope,
            // from 0 to PI/2; for example, (0,0) to (100,100) gives PI/4.
            if (corners[1].X == corners[0].X)
                angle = Math.PI / 2;
            else
                angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));

            // Margins are truncated to int before being passed to GetUnitDifference.
            int leftMargin = (int)axis.LeftMargin();
            int bottomMargin = (int)axis.BottomMargin();
            ValueRange range = axis.Kind();

            // Axes between categories, and any axis while the preview is printing, get the extra
            // interval.
            bool extraStep = axis.IsBetweenCategories() || preview.IsPrinting();

            int steps;
            // With the extra step the axis gets one more interval than GetUnitDifference reports. Otherwise a
            // zero result becomes 1, so the per-step deltas stay finite.
            if (extraStep)
            {
                steps = GetUnitDifference(range, leftMargin, bottomMargin, axis.Owner2().IsDirty()) + 1;
            }
            else
            {
                steps = GetUnitDifference(range, leftMargin, bottomMargin, axis.Owner2().IsDirty());
                if (steps == 0)
                    steps = 1;
            }

            // With a negative border size the offset is applied before the only pass and then
            // cleared, so the check at the end of the loop ends it after one pass.
            if (preview.BorderSize() < 0 && offset > 0)
            {
                corners[0].Y -= offset;
                corners[1].Y -= offset;
                offset = 0;
            }

            // The loop runs once, or twice when offset is still positive after the first pass.
            while (true)
            {
                PointF start, end;
                // FitToPage reverses the walking direction; the range tests below accept either
                // ordering of start and end.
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

                // This is one interval from start to end. For X going from 0 to 300 with 3 steps,
                // stepX is 100. Each advance below scales it by the GetUnitDifference result for the tick kind.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;

                // Shallow lines are walked by X and steep lines by Y, so the walked coordinate is
                // the one that changes most between start and end.
                if (angle <= Math.PI / 4)
                {
                    bool majorAbove = false;
                    bool majorBelow = false;
                    // Cross draws on both sides. Inside and Outside pick opposite sides, and a
                    // negative border size swaps which side each of them means.
                    switch (axis.TickAlignment())
                    {
                        case PaneKind.Cross:
                            majorAbove = true;
                            majorBelow = true;
                            break;
                        case PaneKind.Inside:
                            if (preview.BorderSize() < 0)
                                majorBelow = true;
                            else
                                majorAbove = true;
                            break;
                        case PaneKind.Outside:
                            if (preview.BorderSize() < 0)
                                majorAbove = true;
                            else
                                majorBelow = true;
                            break;
                    }

                    float x = start.X;
                    float y = start.Y;
                    // The rounding tests keep a mark whose X has drifted slightly past an end
                    // through float accumulation, as long as it rounds to the same whole value as
                    // that end.
                    while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                        || Math.Round((double)x) == Math.Round((double)start.X)
                        || Math.Round((double)x) == Math.Round((double)end.X))
                    {
                        // Above means toward smaller Y and below toward larger Y; major marks are
                        // ColumnCount long.
                        if (majorAbove)
                            axis.MajorAxis().DrawLine(x, y - axis.ColumnCount(), x, y);
                        if (majorBelow)
                            axis.MajorAxis().DrawLine(x, y, x, y + axis.ColumnCount());
                        // Max(1, ...) makes each step advance by at least one interval. With stepX
                        // 100 and a unit difference of 2, marks land at 0 and 200, and 400 ends
                        // the loop on a 0 to 300 line.
                        x += stepX * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty()));
                        y += stepY * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty()));
                    }

                    // Minor marks repeat the placement rules, with PrintRange in place of
                    // TickAlignment.
                    bool minorAbove = false;
                    bool minorBelow = false;
                    switch (axis.PrintRange())
                    {
                        case PaneKind.Cross:
                            minorAbove = true;
                            minorBelow = true;
                            break;
                        case PaneKind.Inside:
                            if (preview.BorderSize() < 0)
                                minorBelow = true;
                            else
                                minorAbove = true;
                            break;
                        case PaneKind.Outside:
                            if (preview.BorderSize() < 0)
                                minorAbove = true;
                            else
                                minorBelow = true;
                            break;
                    }

                    // The walk restarts at start, so minor marks are laid from the same origin as
                    // the major ones.
                    x = start.X;
                    y = start.Y;
                    while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                        || Math.Round((double)x) == Math.Round((double)start.X)
                        || Math.Round((double)x) == Math.Round((double)end.X))
                    {
                        if (minorAbove)
                            axis.MajorAxis().DrawLine(x, y - axis.RowCount(), x, y);
                        if (minorBelow)
                            axis.MajorAxis().DrawLine(x, y, x, y + axis.RowCount());
                        // Minor spacing differs from major spacing only in the AddInterval
                        // arguments: PaperSource and RightMargin replace PaperSize and TopMargin.
                        x += stepX * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty()));
                        y += stepY * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty()));
                    }
                }
                else
                {
                    // For steep lines the sides are right and left. A ShadowSize below 90, or from
                    // 225 up to but not including 270, counts as the first side; for example, 230
                    // is the first side and 100 is not.
                    bool firstSide = preview.ShadowSize() < 90
                        || (preview.ShadowSize() >= 225 && preview.ShadowSize() < 270);

                    bool majorRight = false;
                    bool majorLeft = false;
                    // In this branch Inside puts marks to the right on the first side, and Outside
                    // does the reverse.
                    switch (axis.TickAlignment())
                    {
                        case PaneKind.Cross:
                            majorRight = true;
                            majorLeft = true;
                            break;
                        case PaneKind.Inside:
                            if (firstSide)
                                majorRight = true;
                            else
                                majorLeft = true;
                            break;
                        case PaneKind.Outside:
                            if (firstSide)
                                majorLeft = true;
                            else
                                majorRight = true;
                            break;
                    }

                    float x = start.X;
                    float y = start.Y;
                    // These are the same inclusive range and rounding tests as in the shallow
                    // branch, now applied to Y.
                    while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                        || Math.Round((double)y) == Math.Round((double)start.Y)
                        || Math.Round((double)y) == Math.Round((double)end.Y))
                    {
                        // Right means toward larger X; the mark extends ColumnCount from the line.
                        if (majorRight)
                            axis.MajorAxis().DrawLine(x, y, x + axis.ColumnCount(), y);
                        if (majorLeft)
                            axis.MajorAxis().DrawLine(x - axis.ColumnCount(), y, x, y);
                        x += stepX * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty()));
                        y += stepY * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSize(), (int)axis.TopMargin(), (int)axis.BottomMargin(), axis.Owner2().IsDirty()), (int)axis.BottomMargin(), axis.Owner2().IsDirty()));
                    }

                    bool minorRight = false;
                    bool minorLeft = false;
                    // Minor marks on steep lines follow PrintRange with the same first-side rule.
                    switch (axis.PrintRange())
                    {
                        case PaneKind.Cross:
                            minorRight = true;
                            minorLeft = true;
                            break;
                        case PaneKind.Inside:
                            if (firstSide)
                                minorRight = true;
                            else
                                minorLeft = true;
                            break;
                        case PaneKind.Outside:
                            if (firstSide)
                                minorLeft = true;
                            else
                                minorRight = true;
                            break;
                    }

                    x = start.X;
                    y = start.Y;
                    while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                        || Math.Round((double)y) == Math.Round((double)start.Y)
                        || Math.Round((double)y) == Math.Round((double)end.Y))
                    {
                        // Minor marks here are RowCount long, drawn to the right, left or both
                        // sides of the line.
                        if (minorRight)
                            axis.MajorAxis().DrawLine(x, y, x + axis.RowCount(), y);
                        if (minorLeft)
                            axis.MajorAxis().DrawLine(x - axis.RowCount(), y, x, y);
                        // The dirty flag is read once per step and shared by both advances.
                        bool dirty = axis.Owner2().IsDirty();
                        x += stepX * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), (int)axis.BottomMargin(), dirty), (int)axis.BottomMargin(), dirty));
                        y += stepY * System.Math.Max(1, GetUnitDifference(range, AddInterval(axis.Kind(), axis.PaperSource(), (int)axis.RightMargin(), (int)axis.BottomMargin(), dirty), (int)axis.BottomMargin(), dirty));
                    }
                }

                // A second pass is reached only when offset was positive and the border size was
                // not negative. The line moves up by offset, and offset is cleared so the loop
                // stops after that pass.
                if (offset <= 0)
                    break;

                corners[0].Y -= offset;
                corners[1].Y -= offset;
                offset = 0;
            }
        }
}
