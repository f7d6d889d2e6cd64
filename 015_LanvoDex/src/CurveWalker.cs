/*
 * Holds a point outline split into consecutive contours and replays it as drawing commands. It
 * also has helpers that translate, transform and measure the same points. Flatten walks each
 * contour from the point after the previous contour's end up to Indices[c]. It reads the low two
 * bits of Flags to choose line, conic or cubic calls on Callbacks. Offset and Transform change
 * Points in place, so Emit reports the extent as of the last such call.
 */
using System;

internal class CurveWalker
{
    internal CurveWalker()
    {
    }
    public short SegmentCount;
    public short PointCount;
    public PositionAccumulator[] Points;
    /// <summary>
    /// Only the low two bits are read: 1 marks an on-curve point, 0 a conic control, and 2 a cubic
    /// control that must come in pairs.
    /// </summary>
    public char[] Flags;
    public short[] Indices;
    public int Phase;

    /// <summary>
    /// Returns 0 once every contour is emitted, or the first non-zero callback result. It returns
    /// 20 when a contour starts on a cubic control, a cubic control lacks its partner, or a conic
    /// run meets a tag other than 0 or 1.
    /// </summary>
    public int Flatten(Callbacks callbacks, object user)
    {
        PositionAccumulator last = new PositionAccumulator();
        PositionAccumulator control = new PositionAccumulator();
        PositionAccumulator start = new PositionAccumulator();
        uint first = 0u;
        int result = 0;

        for (int contour = 0; contour < SegmentCount; contour++)
        {
            int lastIndex = Indices[contour];
            int limit = lastIndex;
            start = Points[first];
            last = Points[lastIndex];
            control.X = start.X;
            control.Y = start.Y;
            int point = (int)first;
            int tag = (int)first;
            int kind = Flags[tag] & 3;
            if (kind == 2)
            {
                return 20;
            }

            // A contour opening on a conic control has no on-curve start. It uses the last point
            // when that point is on-curve, lowering limit so it is not drawn twice. Otherwise it
            // uses the midpoint of the first and last points: (10,20) and (30,40) give (20,30),
            // and truncating division turns (-3,0) and (0,0) into (-1,0).
            if (kind == 0)
            {
                if ((Flags[lastIndex] & 3) == 1)
                {
                    start = last;
                    limit--;
                }
                else
                {
                    start.X = (start.X + last.X) / 2L;
                    start.Y = (start.Y + last.Y) / 2L;
                    last = start;
                }

                // Stepping back makes the loop's first increment land on the first point again, so
                // it is read as a control instead of being skipped.
                point--;
                tag--;
            }

            result = callbacks.MoveTo(start, user);
            if (result != 0)
            {
                return result;
            }

            // Set when the final curve already ends at start, so no closing line is added.
            bool closedByCurve = false;
            while (!closedByCurve && point < limit)
            {
                point++;
                tag++;
                kind = Flags[tag] & 3;
                if (kind == 1)
                {
                    PositionAccumulator target = new PositionAccumulator();
                    target.X = Points[point].X;
                    target.Y = Points[point].Y;
                    result = callbacks.LineTo(target, user);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else if (kind == 0)
                {
                    control.X = Points[point].X;
                    control.Y = Points[point].Y;
                    // Consecutive conic controls imply an on-curve point at their midpoint.
                    // Controls (0,0) and (10,0) followed by on-curve (10,10) yield conics ending
                    // at (5,0) and then (10,10).
                    while (true)
                    {
                        // A control still pending at the contour's end closes the curve back to
                        // start; its result is checked after the loop.
                        if (point >= limit)
                        {
                            result = callbacks.ConicTo(control, start, user);
                            closedByCurve = true;
                            break;
                        }

                        PositionAccumulator next = new PositionAccumulator();
                        PositionAccumulator middle = new PositionAccumulator();
                        point++;
                        tag++;
                        kind = Flags[tag] & 3;
                        next.X = Points[point].X;
                        next.Y = Points[point].Y;
                        if (kind == 1)
                        {
                            result = callbacks.ConicTo(control, next, user);
                            if (result != 0)
                            {
                                return result;
                            }

                            break;
                        }

                        if (kind != 0)
                        {
                            return 20;
                        }

                        middle.X = (control.X + next.X) / 2L;
                        middle.Y = (control.Y + next.Y) / 2L;
                        result = callbacks.ConicTo(control, middle, user);
                        if (result != 0)
                        {
                            return result;
                        }

                        control = next;
                    }
                }
                else
                {
                    PositionAccumulator first1 = new PositionAccumulator();
                    PositionAccumulator second = new PositionAccumulator();
                    // The bound test runs first, so Flags[tag + 1] is never read past the contour.
                    if (point + 1 > limit || (Flags[tag + 1] & 3) != 2)
                    {
                        return 20;
                    }

                    point += 2;
                    tag += 2;
                    first1.X = Points[point - 2].X;
                    first1.Y = Points[point - 2].Y;
                    second.X = Points[point - 1].X;
                    second.Y = Points[point - 1].Y;
                    // When the control pair ends the contour, the cubic ends at start rather than
                    // at a point beyond limit.
                    if (point > limit)
                    {
                        result = callbacks.CubicTo(first1, second, start, user);
                        closedByCurve = true;
                    }
                    else
                    {
                        PositionAccumulator target = new PositionAccumulator();
                        target.X = Points[point].X;
                        target.Y = Points[point].Y;
                        result = callbacks.CubicTo(first1, second, target, user);
                        if (result != 0)
                        {
                            return result;
                        }
                    }
                }
            }

            // The straight closing segment is added even when the last point already equals start.
            if (!closedByCurve)
            {
                result = callbacks.LineTo(start, user);
            }

            if (result != 0)
            {
                return result;
            }

            first = (uint)(lastIndex + 1);
        }

        return 0;
    }

    /// <summary>
    /// With dx = 5 and dy = -2, a point at (1,1) moves to (6,-1).
    /// </summary>
    public void Offset(long dx, long dy)
    {
        for (int index = 0; index < PointCount; index++)
        {
            Points[index].X += dx;
            Points[index].Y += dy;
        }
    }

    public void Transform(Outline2 matrix)
    {
        if (matrix == null)
        {
            return;
        }

        int count = PointCount;
        for (int index = 0; index < count; index++)
        {
            Points[index].Accumulate(matrix);
        }
    }

    /// <summary>
    /// Writes the extent of the first PointCount points, with Bottom as the smallest Y and Top as
    /// the largest. Points (1,5) and (4,-2) give Left 1, Right 4, Bottom -2 and Top 5. No points
    /// gives an all-zero box, and a null box is ignored.
    /// </summary>
    public void Emit(LongRectangle box)
    {
        if (box == null)
        {
            return;
        }

        long xMin;
        long yMin;
        long xMax;
        long yMax;
        if (PointCount == 0)
        {
            xMin = 0L;
            yMin = 0L;
            xMax = 0L;
            yMax = 0L;
        }
        else
        {
            int count = PointCount;
            xMin = xMax = Points[0].X;
            yMin = yMax = Points[0].Y;
            for (int index = 1; index < count; index++)
            {
                long x = Points[index].X;
                if (x < xMin) xMin = x;
                if (x > xMax) xMax = x;
                long y = Points[index].Y;
                if (y < yMin) yMin = y;
                if (y > yMax) yMax = y;
            }
        }

        box.Left = xMin;
        box.Right = xMax;
        box.Bottom = yMin;
        box.Top = yMax;
    }
}
