/*
 * Adds no state of its own. Each constructor only forwards its arguments to the matching ColorSet
 * constructor.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ColorSetVariant : ColorSet
{
    internal ColorSetVariant(int index, ThemeColor color, FillFormat item) : base(index, color, item)
    {
    }

    internal ColorSetVariant(int index, ThemeColor[] colors, FillFormat[] items) : base(index, colors, items)
    {
    }

    internal ColorSetVariant(int index, ThemeColor[] colors, FillFormat item) : base(index, colors, item)
    {
    }
}
