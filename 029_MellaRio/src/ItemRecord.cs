/// <summary>
/// Keeps colour, anchor, style, font and two sets of format, read and fill data; HasState is true
/// when state is nonzero.
/// </summary>
internal class ItemRecord
{
    private int state;
    private ColorValue color;
    private AnchorCode anchor;
    private int index;
    private CellStyle2 style;
    private FontInfo font;
    private FormatInfo format;
    private ReadState readState;
    private FillInfo fill;
    private FormatInfo format2;
    private ReadState readState2;
    private FillInfo fill2;

    internal bool HasState()
    {
        return (this.state != 0);
    }
}
