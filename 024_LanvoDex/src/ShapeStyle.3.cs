/*
 * Holds a line width that defaults to 1 and a fill color that defaults to transparent.
 */
using System.Drawing;

internal class ShapeStyle
{
    internal float LineWidth = 1f;

    internal Color FillColor = Color.Transparent;
}
