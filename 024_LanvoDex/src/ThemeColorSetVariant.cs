/*
 * Adds no state to ThemeColorSet; its constructors only pass their arguments to the base, which
 * stores the index, colors and stops.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
#pragma warning disable 1591

internal class ThemeColorSetVariant : ThemeColorSet
{
    internal ThemeColorSetVariant(int index, ThemeColor color, ICloneableEffect stop)
        : base(index, color, stop)
    {
    }

    internal ThemeColorSetVariant(int index, ThemeColor[] colors, ICloneableEffect[] stops)
        : base(index, colors, stops)
    {
    }

    internal ThemeColorSetVariant(int index, ThemeColor[] colors, ICloneableEffect stop)
        : base(index, colors, stop)
    {
    }
}
#pragma warning restore 1591
