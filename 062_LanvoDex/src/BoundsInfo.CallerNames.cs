// The Type 2 char-string widths of a font's private dictionary (015 WordDoc_.cs BoundsInfo: lower, upper, offset) under its callers'
// names: ActionDispatcher stores the first captured width as anuz and the second as anva (offset is the subroutines' offset);
// PdfFont2 starts each glyph's processor at anuz (062 FontBase: Scale), the processor adds a glyph's width argument to
// NominalWidth (ContentStreamProcessor.SetWidth): the default width and the nominal width.
internal partial class BoundsInfo
{
    public double anuz
    {
        get { return lower; }
        set { lower = value; }
    }

    public double anva
    {
        get { return upper; }
        set { upper = value; }
    }

    public double Scale
    {
        get { return lower; }
    }

    public double NominalWidth
    {
        get { return upper; }
    }
}
