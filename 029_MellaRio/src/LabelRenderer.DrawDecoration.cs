internal partial struct LabelRenderer
{
    private static void DrawDecoration(Canvas canvas, LogarithmicAxis axis, bool reversed, float x, float y)
    {
        LogarithmicAxis style = ResolveCellStyle(axis);
        bool drawForward = false;
        bool drawBackward = false;
        // Cross draws on both sides and None draws nothing. Outside starts on the forward side and
        // Inside on the backward side, and the reversed flag and the style's isHighlighted flag
        // each swap that side. So Outside with both flags set draws forward again, and Inside with
        // both set draws backward.
        switch (axis.TickAlignment())
        {
            case PaneKind.Cross:
                drawForward = true;
                drawBackward = true;
                break;
            case PaneKind.Outside:
                drawForward = true;
                if (reversed)
                {
                    drawForward = false;
                    drawBackward = true;
                }
                if (style.isHighlighted)
                {
                    if (reversed)
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                    else
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                }
                break;
            case PaneKind.None:
                break;
            case PaneKind.Inside:
                drawBackward = true;
                if (reversed)
                {
                    drawBackward = false;
                    drawForward = true;
                }
                if (style.isHighlighted)
                {
                    if (reversed)
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    else
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                }
                break;
        }

        if (drawForward)
        {
            // The forward tick is a horizontal segment at height y from x to x + ColumnCount().
            axis.MajorAxis().DrawLine(x, y, x + axis.ColumnCount(), y);
        }
        if (drawBackward)
        {
            // The backward tick mirrors it, running from x - ColumnCount() up to x.
            axis.MajorAxis().DrawLine(x - axis.ColumnCount(), y, x, y);
        }
    }

    /// <summary>
    /// Draws a column of horizontal ticks at x, spaced evenly between start and end. The side is
    /// chosen as in DrawDecoration but from PrintRange(), and each tick's length is RowCount().
    /// </summary>
    private static void DrawDecorationSegments(Canvas canvas, LogarithmicAxis axis, bool reversed, float x, float start, float end)
    {
        // With no print range the method returns before the style is resolved and the spacing is
        // computed.
        if (axis.PrintRange() == PaneKind.None)
        {
            return;
        }

        LogarithmicAxis style = ResolveCellStyle(axis);
        bool drawForward = false;
        bool drawBackward = false;
        switch (axis.PrintRange())
        {
            case PaneKind.Cross:
                drawForward = true;
                drawBackward = true;
                break;
            case PaneKind.Outside:
                drawForward = true;
                if (reversed)
                {
                    drawForward = false;
                    drawBackward = true;
                }
                if (style.isHighlighted)
                {
                    if (reversed)
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                    else
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                }
                break;
            case PaneKind.None:
                break;
            case PaneKind.Inside:
                drawBackward = true;
                if (reversed)
                {
                    drawBackward = false;
                    drawForward = true;
                }
                if (style.isHighlighted)
                {
                    if (reversed)
                    {
                        drawForward = false;
                        drawBackward = true;
                    }
                    else
                    {
                        drawForward = true;
                        drawBackward = false;
                    }
                }
                break;
        }

        // The spacing is the ratio RightMargin / (LeftMargin - BottomMargin) times the span. For
        // example, a ratio of 0.25 over a span of 40 gives a step of 10.
        float step = (float)(axis.RightMargin() / (axis.LeftMargin() - axis.BottomMargin()) * (end - start));
        float origin;
        // FitToPage walks upward from start; otherwise the walk begins at end and the negated step
        // moves it downward.
        if (axis.FitToPage())
        {
            origin = start;
        }
        else
        {
            origin = end;
            step = -step;
        }

        float position = origin;
        // Being a do-while, the tick at the origin is drawn even if the next position would fall
        // outside the range.
        do
        {
            if (drawForward)
            {
                axis.MajorAxis().DrawLine(x, position, x + axis.RowCount(), position);
            }
            if (drawBackward)
            {
                axis.MajorAxis().DrawLine(x - axis.RowCount(), position, x, position);
            }
            position += step;
        }
        while (step != 0f && start <= position && position <= end);
    }
}
