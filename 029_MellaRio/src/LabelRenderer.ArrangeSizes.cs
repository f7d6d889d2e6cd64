internal partial struct LabelRenderer
{
    /// <summary>
    /// Grows current one step per round while halving the available width, and stops when the
    /// halved width still reaches minWidth or current's width reaches it. For example, at angle 90
    /// with available 100, current 10, step 5 and minWidth 60, the width goes 15, 20, 25, then
    /// returns 25.
    /// </summary>
    internal static System.Drawing.Size ArrangeSizes(System.Drawing.Size available, System.Drawing.Size current, System.Drawing.Size step, int minWidth, int angle)
    {
        if (angle == 90)
        {
            if (current.Width >= available.Width)
            {
                return current;
            }
            current.Width += step.Width;
            available.Width /= 2;
            if (available.Width >= minWidth)
            {
                return current;
            }
            current = ArrangeSizes(available, current, step, minWidth, angle);
            return current;
        }

        if (current.Width >= available.Width)
        {
            return current;
        }
        // Any other angle grows the height, yet the stop tests still compare widths.
        current.Height += step.Height;
        available.Width /= 2;
        if (available.Width >= minWidth)
        {
            return current;
        }
        current = ArrangeSizes(available, current, step, minWidth, angle);
        return current;
    }
}
