internal partial struct CellRenderer3
{
    /// <summary>
    /// Draws one short horizontal mark at (x, y) in the PrimaryAxis style, reaching LabelPrecision
    /// to the right of x, to the left of x, or both. The side depends on the layout's Fill kind,
    /// the flip flag and the style source's needsRefresh flag.
    /// </summary>
    private static void DrawSegment(Canvas canvas, ChartLayout layout, bool flip, float x, float y)
    {
        // needsRefresh is read from the resolved style source, not from layout itself.
        ChartLayout styleSource = ResolveStyleSource(layout);
        bool drawAfter = false, drawBefore = false;
        // Any Fill value other than Cross, Inside or Outside leaves both flags false, so nothing
        // is drawn.
        switch (layout.Fill())
        {
            // Cross draws on both sides, whatever flip or needsRefresh say.
            case PaneKind.Cross:
                {
                    drawAfter = true;
                    drawBefore = true;
                    break;
                }
            // Inside draws to the right by default and flip moves it left. needsRefresh then swaps
            // the side again, so flip together with needsRefresh ends back on the right.
            case PaneKind.Inside:
                {
                    drawAfter = true;
                    if (flip)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    if (styleSource.needsRefresh)
                    {
                        if (flip)
                        {
                            drawAfter = true;
                            drawBefore = false;
                        }
                        else
                        {
                            drawAfter = false;
                            drawBefore = true;
                        }
                    }
                    break;
                }
            // Outside mirrors Inside: it draws left by default and right when flipped, and
            // needsRefresh swaps that result.
            case PaneKind.Outside:
                {
                    drawBefore = true;
                    if (flip)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    if (styleSource.needsRefresh)
                    {
                        if (flip)
                        {
                            drawAfter = false;
                            drawBefore = true;
                        }
                        else
                        {
                            drawAfter = true;
                            drawBefore = false;
                        }
                    }
                    break;
                }
        }
        // The two flags are independent, so Cross draws both segments, each starting or ending at
        // x.
        if (drawAfter)
        {
            LineStyleRenderer.DrawLineCoords(canvas, x, y, x + layout.LabelPrecision(), y, layout.PrimaryAxis());
        }
        if (drawBefore)
        {
            LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelPrecision(), y, x, y, layout.PrimaryAxis());
        }
    }

    /// <summary>
    /// Draws a column of the same marks at x, one at each step between minimum and maximum, each
    /// LabelDigits long. The side comes from PrintRange by the same rules as the single-mark
    /// overload.
    /// </summary>
    private static void DrawSegment(Canvas canvas, ChartLayout layout, bool flip, float x, float minimum, float maximum)
    {
        // None returns before the style source is resolved or anything is drawn.
        if (layout.PrintRange() == PaneKind.None)
        {
            return;
        }
        ChartLayout styleSource = ResolveStyleSource(layout);
        bool drawAfter = false, drawBefore = false;
        switch (layout.PrintRange())
        {
            case PaneKind.Cross:
                {
                    drawAfter = true;
                    drawBefore = true;
                    break;
                }
            case PaneKind.Inside:
                {
                    drawAfter = true;
                    if (flip)
                    {
                        drawAfter = false;
                        drawBefore = true;
                    }
                    if (styleSource.needsRefresh)
                    {
                        if (flip)
                        {
                            drawAfter = true;
                            drawBefore = false;
                        }
                        else
                        {
                            drawAfter = false;
                            drawBefore = true;
                        }
                    }
                    break;
                }
            case PaneKind.Outside:
                {
                    drawBefore = true;
                    if (flip)
                    {
                        drawBefore = false;
                        drawAfter = true;
                    }
                    if (styleSource.needsRefresh)
                    {
                        if (flip)
                        {
                            drawAfter = false;
                            drawBefore = true;
                        }
                        else
                        {
                            drawAfter = true;
                            drawBefore = false;
                        }
                    }
                    break;
                }
        }
        // The spacing scales the range by RightMargin/(LeftMargin−BottomMargin). For example,
        // RightMargin 1, LeftMargin 10 and BottomMargin 0 over 0..100 give a step of 10, so marks
        // fall at 0, 10, …, 100.
        float step = (float)(layout.RightMargin() / (layout.LeftMargin() - layout.BottomMargin()) * (maximum - minimum));
        float start;
        // With FitToPage the walk goes upward from minimum; otherwise the step is negated and the
        // walk goes downward from maximum.
        if (layout.FitToPage())
        {
            start = minimum;
        }
        else
        {
            start = maximum;
            step = -step;
        }
        float position = start;
        // The do-while draws the first mark at start before any bound check. A zero step stops
        // after that one mark, and otherwise the loop ends once position leaves [minimum,
        // maximum].
        do
        {
            if (drawAfter)
            {
                LineStyleRenderer.DrawLineCoords(canvas, x, position, x + layout.LabelDigits(), position, layout.PrimaryAxis());
            }
            if (drawBefore)
            {
                LineStyleRenderer.DrawLineCoords(canvas, x - layout.LabelDigits(), position, x, position, layout.PrimaryAxis());
            }
            position += step;
        }
        while (step != 0 && minimum <= position && position <= maximum);
    }
}
