/*
 * Holds a fill index together with theme colors and one or more fill formats. The arrays are
 * stored as passed, not copied.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ColorSet
{
    private readonly FillFormat[] items;
    private readonly ThemeColor[] colors;
    private readonly int index;

    /// <summary>
    /// Wraps a single fill format in a one-element array, so Items is never a bare item.
    /// </summary>
    internal ColorSet(int index, ThemeColor[] colors, FillFormat item) : this(index, colors, new FillFormat[] { item })
    {
    }

    internal ColorSet(int index, ThemeColor[] colors, FillFormat[] items)
    {
        this.index = index;
        this.colors = colors;
        this.items = items;
    }

    internal int Index
    {
        get { return index; }
    }

    internal ThemeColor[] Colors
    {
        get { return colors; }
    }

    internal FillFormat[] Items
    {
        get { return items; }
    }
}
