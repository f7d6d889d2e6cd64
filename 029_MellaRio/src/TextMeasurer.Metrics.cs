// Written from its callers: XlsWorkbookLoader.BuildWorksheet makes the font's metrics record
// (the members of TextMeasurer.cs) with no cell. the cell measurer half (TextMeasurer.2.cs, a
// rendering of TextWidthMeasurer) is out, so the record has no base to set up.
internal partial class TextMeasurer
{
    internal TextMeasurer()
    {
    }
}
