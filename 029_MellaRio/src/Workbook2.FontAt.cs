// Written from its callers (for the chart text fonts of LayerState and LordeTo.3): the font at a FONT
// record index in the workbook's font list (fge(), the sheet list's rht()). FONT index 4 is never given out, so an index
// above 4 sits one place lower in the list, as LordeTo.3.GetLayer, ColumnBounds.GetRenderState and LayoutCursor read it.
internal partial class Workbook2
{
    internal FontFormat FontAtRecordIndex(int index)
    {
        return (FontFormat)fge()[(index > 4) ? (index - 1) : index];
    }
}
