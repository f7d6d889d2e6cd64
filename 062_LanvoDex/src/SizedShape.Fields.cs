// The fields 015 SizedShape's members read and write (the page size and its layer) that no built half declares.
internal partial class SizedShape
{
    private System.Drawing.SizeF xrb;

    private int xra;

    // 062 PageNode's names (HtmlWriter.2's SvgPage) of the page size in whole pixels.
    public int WidthValue()
    {
        return RoundedWidth;
    }

    public int HeightValue()
    {
        return RoundedHeight;
    }
}
