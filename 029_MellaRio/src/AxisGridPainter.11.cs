internal partial struct AxisGridPainter {
    /// <summary>
    /// Each call grows current by one step and halves available.Width, recursing only while the
    /// halved width is below minWidth. For example, with available 100, width 10, step 5, minWidth
    /// 60 and angle 90, the result is width 25.
    /// </summary>
    internal static System.Drawing.Size ComputeSplitLayout(System.Drawing.Size available, System.Drawing.Size current, System.Drawing.Size step, int minWidth, int angle) {
            if (angle == 90) {
                if (current.Width >= available.Width) {
                    return current;
                }

                current.Width += step.Width;
                available.Width = available.Width / 2;
            }
            else {
                if (current.Width >= available.Width) {
                    return current;
                }

                // Non-90 angles grow height, yet the stop test still compares widths.
                current.Height += step.Height;
                available.Width = available.Width / 2;
            }

            if (available.Width >= minWidth) {
                return current;
            }

            current = ComputeSplitLayout(available, current, step, minWidth, angle);
            return current;
        }
}
