/// <summary>
/// Holds a run's font name, text and size, with its measured size and bounds.
/// </summary>
internal struct TextRunInfo
{
    internal string FontName;
    internal string Text;
    internal double FontSize;
    internal System.Drawing.SizeF TextSize;
    internal System.Drawing.RectangleF TextBounds;
}
