internal partial struct AxisGridPainter
{
    /// <summary>
    /// Draws one major tick as a horizontal line through (x, y) on the axis canvas: "after" extends
    /// it right by the major tick length, "before" extends it left, and Cross sets both sides.
    /// </summary>
    private static void DrawSegment(Canvas context, AxisScale3 axis, bool flipped, float x, float y)
    {
        AxisScale3 style = ResolveCellStyle(axis);
        bool drawAfter = false;
        bool drawBefore = false;

        switch (axis.GetMajorTickMark())
        {
            case Direction.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Direction.Inside:
                drawAfter = true;
                if (flipped)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                // When the resolved style is mirrored, the side depends only on flipped; for
                // Inside this gives the same result as the lines above.
                if (style.IsMirrored)
                {
                    drawAfter = !flipped;
                    drawBefore = flipped;
                }
                break;
            case Direction.None:
                break;
            case Direction.Outside:
                drawBefore = true;
                if (flipped)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                // With mirroring, Outside takes the same sides as Inside: right when not flipped,
                // left when flipped.
                if (style.IsMirrored)
                {
                    drawAfter = !flipped;
                    drawBefore = flipped;
                }
                break;
        }

        if (drawAfter)
        {
            axis.GetCanvas().DrawLine(x, y, x + axis.GetMajorTickLength(), y);
        }
        if (drawBefore)
        {
            axis.GetCanvas().DrawLine(x - axis.GetMajorTickLength(), y, x, y);
        }
    }

    /// <summary>
    /// Draws a run of minor ticks at x, spread between start and end, using the same side rules as
    /// the major ticks.
    /// </summary>
    private static void DrawSegmentBounded(Canvas context, AxisScale3 axis, bool flipped, float x, float start, float end)
    {
        // Without minor tick marks there is no side to draw, so the spacing is never computed.
        if (axis.GetMinorTickMark() == Direction.None)
        {
            return;
        }

        AxisScale3 style = ResolveCellStyle(axis);
        bool drawAfter = false;
        bool drawBefore = false;

        switch (axis.GetMinorTickMark())
        {
            case Direction.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Direction.Inside:
                drawAfter = true;
                if (flipped)
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                if (style.IsMirrored)
                {
                    drawAfter = !flipped;
                    drawBefore = flipped;
                }
                break;
            case Direction.None:
                break;
            case Direction.Outside:
                drawBefore = true;
                if (flipped)
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                if (style.IsMirrored)
                {
                    drawAfter = !flipped;
                    drawBefore = flipped;
                }
                break;
        }

        // Converts the minor unit into drawing units; for example, a minor unit of 2 on a 0..10
        // axis drawn over start 0 and end 100 gives a step of 20.
        float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
        float position;
        // Reverse order walks up from start; otherwise the walk goes down from end, so the example
        // above places ticks at 100, 80, and so on down to 0.
        if (axis.IsReverseOrder())
        {
            position = start;
        }
        else
        {
            position = end;
            step = -step;
        }

        // The do-while draws the first tick before any test, so at least one tick is drawn even
        // when step is zero.
        do
        {
            if (drawAfter)
            {
                axis.GetCanvas().DrawLine(x, position, x + axis.GetMinorTickLength(), position);
            }
            if (drawBefore)
            {
                axis.GetCanvas().DrawLine(x - axis.GetMinorTickLength(), position, x, position);
            }
            // The loop ends once position leaves [start, end] or step is zero, since a zero step
            // would otherwise repeat the same position forever.
            position += step;
        }
        while (step != 0f && start <= position && position <= end);
    }
}
