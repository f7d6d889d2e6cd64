// Written from its callers for MR116 (session 25): XlsWorkbookLoader.BuildWorksheet makes the font's metrics record
// (the members of TextMeasurer.cs) with no cell; the cell measurer half (TextMeasurer.2.cs) is made over a cell.
// The base is set up as that half does it (scale not ignored).
internal partial class TextMeasurer
{
    internal TextMeasurer()
        : base(false)
    {
    }
}
