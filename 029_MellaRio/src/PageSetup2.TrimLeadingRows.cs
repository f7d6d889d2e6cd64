// Written from its callers (PageLayoutBuilder.Configure and its row-break split): two page-setup values of the
// PDF page layout that no file reads, writes or sets (no MS-XLS or ECMA-376 page-setup field carries them), so they keep
// their defaults: the layout starts at the first row, and a span between manual breaks gets no extra height.
internal partial class PageSetup2
{
    private bool trimLeadingRows;
    private double extraHeight;

    // Whether the page layout starts at the first row with content (ColorConverter2.GetExtraRowCount) instead of row 0.
    internal bool TrimLeadingRows()
    {
        return trimLeadingRows;
    }

    // Height in inches a span between two manual row breaks may exceed the printable height by.
    internal double ExtraHeight()
    {
        return extraHeight;
    }
}
