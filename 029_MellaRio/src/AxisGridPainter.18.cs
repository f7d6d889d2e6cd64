/*
 * Draws the major and minor tick marks of a chart axis. DrawDashes gets the axis line's end points
 * from LayoutEngine and measures its slope. It splits the line into equal segments and walks along
 * it, drawing marks across the line: vertical marks when the line is flat, horizontal marks when
 * it is steep. Each mark's side comes from the axis tick direction together with the page's Gap
 * sign or Padding value. A positive offset repeats the whole pass with the line moved up by that
 * offset. IsBetweenOrNear decides when each walk has run past the line's end.
 */
using System;
using System.Drawing;

/// <summary>
/// Paints the tick marks of a chart axis.
/// </summary>
internal partial struct AxisGridPainter
{
    /// <summary>
    /// Example: with count 5 and marks not between ticks, the line has 4 segments; a line from x 0
    /// to x 100 gives a step of 25, and a TickSpacing of 2 puts major marks at 0, 50 and 100.
    /// </summary>
    private static void DrawDashes(Canvas context, AxisScale3 axis, int offset, int count)
    {
        PageRenderer2 page = axis.GetRenderer();
        page.HeaderStyle();

        // There is nothing to draw when neither kind of mark is set, so it returns before any
        // layout work.
        if (axis.MajorTickMark() == Direction.None && axis.MinorTickMark() == Direction.None)
            return;
        if (!axis.GetLinePainter().IsVisible())
            return;

        // When marks fall between ticks, each of the count items gets its own segment; otherwise
        // the marks sit on the items themselves.
        bool betweenTicks = axis.CrossesBetween() || axis.GetRenderer().IsLayoutDirty();

        PointF[] points;
        if (axis.GetScaleMode() == ScaleMode.Depth)
        {
            // A depth axis takes its line from the title corners and always uses one segment per
            // item.
            points = LayoutEngine.GetRotatedTitleCorners(page);
            betweenTicks = true;
        }
        else
            points = LayoutEngine.GetRotatedLabelCorners(page);

        // get the slope of the axis line:
        double angle;
        // A vertical line would divide by zero, so it is given the steep angle directly. Atan of
        // the absolute slope keeps every angle between 0 and pi/2.
        if (points[1].X == points[0].X)
            angle = Math.PI / 2;
        else
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));

        int segments;
        if (betweenTicks)
            segments = count;
        else
        {
            // Only a count of 1 is raised here, because 0 segments would make the step divide by
            // zero.
            segments = count - 1;
            if (segments == 0)
                segments = 1;
        }

        // With a negative Gap, the shift is applied before drawing and the offset is cleared, so
        // the loop below makes one pass only.
        if (page.Gap() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: once at the given position and, if offset is still positive, once at
        // the shifted position.
        while (true)
        {
            PointF start, end;
            float stepX, stepY, x, y;

            // At 45 degrees or less the line counts as flat, and the marks cross it vertically.
            if (angle <= Math.PI / 4)
            {
                // marks run up and down from a flat axis:
                bool majorAbove = false, majorBelow = false;
                switch (axis.MajorTickMark())
                {
                    case Direction.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    // The sign of Gap swaps which side counts as inside, and Outside mirrors it.
                    case Direction.Inside:
                        if (page.Gap() < 0)
                            majorBelow = true;
                        else
                            majorAbove = true;
                        break;
                    case Direction.Outside:
                        if (page.Gap() < 0)
                            majorAbove = true;
                        else
                            majorBelow = true;
                        break;
                }

                // A reversed axis walks from the other end, so the marks are laid out from
                // points[1].
                if (axis.IsReversed())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }

                stepX = (end.X - start.X) / segments;
                stepY = (end.Y - start.Y) / segments;
                // With a zero-length step, x would never move and the walk below would never end.
                if (stepX == 0f && stepY == 0f)
                    return;

                x = start.X;
                y = start.Y;
                // Only x is tested on a flat line. The rounding tolerance in IsBetweenOrNear keeps
                // a final mark that float drift pushes slightly past the end.
                while (IsBetweenOrNear(x, start.X, end.X))
                {
                    if (majorAbove)
                        axis.GetLinePainter().DrawLine(x, y - axis.MajorTickLength(), x, y);
                    if (majorBelow)
                        axis.GetLinePainter().DrawLine(x, y, x, y + axis.MajorTickLength());
                    x += axis.TickSpacing() * stepX;
                    y += axis.TickSpacing() * stepY;
                }

                bool minorAbove = false, minorBelow = false;
                switch (axis.MinorTickMark())
                {
                    case Direction.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case Direction.Inside:
                        if (page.Gap() < 0)
                            minorBelow = true;
                        else
                            minorAbove = true;
                        break;
                    case Direction.Outside:
                        if (page.Gap() < 0)
                            minorAbove = true;
                        else
                            minorBelow = true;
                        break;
                }

                // Minor marks start half a major spacing in. With step 25 and TickSpacing 2 they
                // fall at 25 and 75, midway between the majors at 0, 50 and 100.
                x = start.X + axis.TickSpacing() * stepX / 2f;
                y = start.Y + axis.TickSpacing() * stepY / 2f;
                while (IsBetweenOrNear(x, start.X, end.X))
                {
                    if (minorAbove)
                        axis.GetLinePainter().DrawLine(x, y - axis.MinorTickLength(), x, y);
                    if (minorBelow)
                        axis.GetLinePainter().DrawLine(x, y, x, y + axis.MinorTickLength());

                    // Without major marks, a second minor mark is drawn half a spacing ahead. In
                    // the example that draws 25 and 50, then 75 and 100.
                    if (axis.MajorTickMark() == Direction.None)
                    {
                        // minor marks also take the places of the missing major marks:
                        x += axis.TickSpacing() * stepX / 2f;
                        y += axis.TickSpacing() * stepY / 2f;
                        if (IsBetweenOrNear(x, start.X, end.X))
                        {
                            if (minorAbove)
                                axis.GetLinePainter().DrawLine(x, y - axis.MinorTickLength(), x, y);
                            if (minorBelow)
                                axis.GetLinePainter().DrawLine(x, y, x, y + axis.MinorTickLength());
                        }
                        // Stepping back keeps the walk on the minor grid before the full step
                        // below.
                        x -= axis.TickSpacing() * stepX / 2f;
                        y -= axis.TickSpacing() * stepY / 2f;
                    }

                    x += axis.TickSpacing() * stepX;
                    y += axis.TickSpacing() * stepY;
                }
            }
            else
            {
                // marks run left and right from a steep axis:
                bool majorRight = false, majorLeft = false;
                // A steep line gets horizontal marks. The side now depends on Padding ranges
                // instead of the Gap sign.
                switch (axis.MajorTickMark())
                {
                    case Direction.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Direction.Inside:
                        // Inside goes right below 90, left from 90 up to 225, right from 225 up to
                        // 270, and left from 270 on. Outside takes the opposite side in each
                        // range.
                        if (page.Padding() < 90)
                            majorRight = true;
                        else if (page.Padding() < 225)
                            majorLeft = true;
                        else if (page.Padding() >= 270)
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                    case Direction.Outside:
                        if (page.Padding() < 90)
                            majorLeft = true;
                        else if (page.Padding() < 225)
                            majorRight = true;
                        else if (page.Padding() >= 270)
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                }

                if (axis.IsReversed())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }

                stepX = (end.X - start.X) / segments;
                stepY = (end.Y - start.Y) / segments;
                if (stepX == 0f && stepY == 0f)
                    return;

                x = start.X;
                y = start.Y;
                // On a steep line the walk is tested on y, because x may barely change or not
                // change at all.
                while (IsBetweenOrNear(y, start.Y, end.Y))
                {
                    if (majorRight)
                        axis.GetLinePainter().DrawLine(x, y, x + axis.MajorTickLength(), y);
                    if (majorLeft)
                        axis.GetLinePainter().DrawLine(x - axis.MajorTickLength(), y, x, y);
                    x += axis.TickSpacing() * stepX;
                    y += axis.TickSpacing() * stepY;
                }

                bool minorRight = false, minorLeft = false;
                switch (axis.MinorTickMark())
                {
                    case Direction.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Direction.Inside:
                        if (page.Padding() < 90)
                            minorRight = true;
                        else if (page.Padding() < 225)
                            minorLeft = true;
                        else if (page.Padding() >= 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                    case Direction.Outside:
                        if (page.Padding() < 90)
                            minorLeft = true;
                        else if (page.Padding() < 225)
                            minorRight = true;
                        else if (page.Padding() >= 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                }

                x = start.X + axis.TickSpacing() * stepX / 2f;
                y = start.Y + axis.TickSpacing() * stepY / 2f;
                while (IsBetweenOrNear(y, start.Y, end.Y))
                {
                    if (minorRight)
                        axis.GetLinePainter().DrawLine(x, y, x + axis.MinorTickLength(), y);
                    if (minorLeft)
                        axis.GetLinePainter().DrawLine(x - axis.MinorTickLength(), y, x, y);

                    // As on a flat line, the missing major marks are filled with minor marks half
                    // a spacing ahead, and the walk then steps back.
                    if (axis.MajorTickMark() == Direction.None)
                    {
                        // minor marks also take the places of the missing major marks:
                        x += axis.TickSpacing() * stepX / 2f;
                        y += axis.TickSpacing() * stepY / 2f;
                        if (IsBetweenOrNear(y, start.Y, end.Y))
                        {
                            if (minorRight)
                                axis.GetLinePainter().DrawLine(x, y, x + axis.MinorTickLength(), y);
                            if (minorLeft)
                                axis.GetLinePainter().DrawLine(x - axis.MinorTickLength(), y, x, y);
                        }
                        x -= axis.TickSpacing() * stepX / 2f;
                        y -= axis.TickSpacing() * stepY / 2f;
                    }

                    x += axis.TickSpacing() * stepX;
                    y += axis.TickSpacing() * stepY;
                }
            }

            // A zero or negative offset, or one already used, ends the method here.
            if (offset <= 0)
                return;

            // draw once more at the shifted position:
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// True when value lies between from and to in either order, or rounds to the same integer as
    /// either end. With from 0 and to 100, 100.4 rounds to 100 and passes, while 100.6 rounds to
    /// 101 and fails. Math.Round rounds halves to even, so 100.5 also passes.
    /// </summary>
    private static bool IsBetweenOrNear(float value, float from, float to)
    {
        return (from <= value && value <= to)
            || (from >= value && value >= to)
            || Math.Round((double)value) == Math.Round((double)from)
            || Math.Round((double)value) == Math.Round((double)to);
    }
}
