/*
 * Adds an offset value to a color set. Each shorter constructor funnels into the four-argument
 * one, and a missing offset defaults to 0.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class OffsetColorSet : ColorSet
{
    private readonly double offset;

    internal OffsetColorSet(int index, ThemeColor[] colors, FillFormat[] items) : this(index, colors, items, 0d)
    {
    }

    internal OffsetColorSet(int index, ThemeColor[] colors, FillFormat item) : this(index, colors, new FillFormat[] { item }, 0d)
    {
    }

    internal OffsetColorSet(int index, ThemeColor[] colors, FillFormat item, double offset) : this(index, colors, new FillFormat[] { item }, offset)
    {
    }

    internal OffsetColorSet(int index, ThemeColor[] colors, FillFormat[] items, double offset) : base(index, colors, items)
    {
        this.offset = offset;
    }

    internal double Offset
    {
        get { return offset; }
    }
}
