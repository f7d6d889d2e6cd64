// Written from its callers for MR116 (session 25): XlsWorkbookLoader.BuildWorksheet makes the font's metrics record
// (the members of TextMeasurer.cs) with no cell. Session 26 MR142: the cell measurer half (TextMeasurer.2.cs, a
// rendering of TextWidthMeasurer) is out, so the record has no base to set up.
internal partial class TextMeasurer
{
    internal TextMeasurer()
    {
    }
}
