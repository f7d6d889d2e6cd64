/*
 * Holds a stroke width, default 1, and a background color, default transparent.
 */
using Color = System.Drawing.Color;

internal class StrokeStyle
{
    public StrokeStyle() {
    }

    internal float LineWidth = 1f;

    internal Color BackColor = Color.Transparent;
}
