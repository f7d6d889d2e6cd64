/*
 * Keeps a chart marker's style, size and lazily created line format, with size -1 meaning "not
 * set". Size() reports 7 while unset, and the setter ignores values outside 2 to 72, so Size(1)
 * leaves the marker unset and Size() still returns 7, while Size(10) makes it return 10. Once a
 * valid size is stored, nothing shown here can make the marker unset again.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class MarkerProperties
{
    internal const int DefaultSize = 7;
    private int size = -1;
    private GdiObjectPair lineFormat;
    private SimpleTypes.MarkerStyle style;
    internal SimpleTypes.MarkerStyle Style()
    {
        return style;
    }
    internal void Style(SimpleTypes.MarkerStyle value)
    {
        style = value;
    }
    internal int Size()
    {
        if (IsUnset())
        {
            return 7;
        }
        return size;
    }
    internal void Size(int value)
    {
        if (value > 72 || value < 2)
        {
            return;
        }
        size = value;
    }
    /// <summary>
    /// Creates the line format on the first call and returns that same object on later calls.
    /// </summary>
    internal GdiObjectPair LineFormat()
    {
        if (lineFormat == null)
        {
            lineFormat = new GdiObjectPair();
        }
        return lineFormat;
    }
    internal bool IsUnset()
    {
        return size < 0;
    }
}
