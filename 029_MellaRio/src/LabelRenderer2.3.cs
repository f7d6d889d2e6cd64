internal partial struct LabelRenderer2
{
    /// <summary>
    /// Draws one major tick mark at (x, y) as a horizontal segment of the major tick length, to the
    /// right of x, to the left of x, or on both sides.
    /// </summary>
    private static void PaintGlyphRun(Canvas context, AxisScale2 scale, bool flip, float x, float y)
    {
        AxisScale2 style = LabelRenderer2.ResolveStyle(scale);
        bool forward = false;
        bool backward = false;
        // Cross draws both sides, and any other mark value, including None, leaves both flags
        // false so nothing is drawn. Inside starts on the right and Outside on the left. Flip
        // swaps the side, and a reversed style swaps it again, so flip plus reversal gives back
        // the unflipped side.
        switch (scale.GetMajorTickMark())
        {
            case Direction.Cross:
                forward = true;
                backward = true;
                break;
            case Direction.Inside:
                forward = true;
                if (flip)
                {
                    forward = false;
                    backward = true;
                }
                if (style.IsReversed)
                {
                    forward = flip;
                    backward = !flip;
                }
                break;
            case Direction.Outside:
                backward = true;
                if (flip)
                {
                    backward = false;
                    forward = true;
                }
                if (style.IsReversed)
                {
                    forward = !flip;
                    backward = flip;
                }
                break;
        }

        if (forward)
        {
            LineStyleRenderer.DrawLineXY(context, x, y, x + scale.GetMajorTickLength(), y, scale.GetLineStyle());
        }
        if (backward)
        {
            LineStyleRenderer.DrawLineXY(context, x - scale.GetMajorTickLength(), y, x, y, scale.GetLineStyle());
        }
    }

    /// <summary>
    /// Draws minor tick marks at x along the vertical span from start to end, one for each minor
    /// unit of the value range mapped onto that span.
    /// </summary>
    private static void PaintGlyphRunAligned(Canvas context, AxisScale2 scale, bool flip, float x, float start, float end)
    {
        // Returning here skips the side selection, the step computation and the walk when no minor
        // marks are wanted.
        if (scale.GetMinorTickMark() == Direction.None)
        {
            return;
        }

        AxisScale2 style = LabelRenderer2.ResolveStyle(scale);
        bool forward = false;
        bool backward = false;
        // Side selection matches PaintGlyphRun but reads the minor mark setting.
        switch (scale.GetMinorTickMark())
        {
            case Direction.Cross:
                forward = true;
                backward = true;
                break;
            case Direction.Inside:
                forward = true;
                if (flip)
                {
                    forward = false;
                    backward = true;
                }
                if (style.IsReversed)
                {
                    forward = flip;
                    backward = !flip;
                }
                break;
            case Direction.Outside:
                backward = true;
                if (flip)
                {
                    backward = false;
                    forward = true;
                }
                if (style.IsReversed)
                {
                    forward = !flip;
                    backward = flip;
                }
                break;
        }

        // Converts one minor unit into span length. With a minor unit of 2, values from 0 to 10
        // and a span from 0 to 100, step is 2 / 10 * 100 = 20, which gives marks at 0, 20, 40, 60,
        // 80 and 100.
        float step = (float)(scale.GetMinorUnit() / (scale.GetMaxValue() - scale.GetMinValue()) * (end - start));
        float first;
        // Descending scales start at end and walk back with a negated step, so the marks still
        // line up with the value positions.
        if (scale.IsAscending())
        {
            first = start;
        }
        else
        {
            first = end;
            step = -step;
        }

        float position = first;
        // The first mark is drawn before the bounds test. The walk ends once position leaves
        // [start, end] or the step is zero.
        do
        {
            if (forward)
            {
                LineStyleRenderer.DrawLineXY(context, x, position, x + scale.GetMinorTickLength(), position, scale.GetLineStyle());
            }
            if (backward)
            {
                LineStyleRenderer.DrawLineXY(context, x - scale.GetMinorTickLength(), position, x, position, scale.GetLineStyle());
            }
            // Both sides of a mark share one position, which then advances by one step toward the
            // other end of the span.
            position += step;
        }
        while (step != 0 && start <= position && position <= end);
    }
}
