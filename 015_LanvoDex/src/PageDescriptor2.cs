/*
 * Ties per-page settings to a ConversionContext. The settings are scale, height, a layout slot and
 * the flags and mode fields. The page lookups walk to the last entry of that context and then to
 * the last entry inside it.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class PageDescriptor2
{
    internal LayoutElement Element;
    private float height;
    private ConversionContext instPage;
    private LayoutNode2 instPagination;
    private float scale;
    internal bool IsCompact;
    internal bool IsHidden;
    internal RecognitionMode Mode;

    internal PageDescriptor2(ConversionContext source) : base()
    {
        this.instPage = source;
    }

    internal LayoutNode2 GetLastPage()
    {
        PageSizeWriter pages = this.GetPages();
        // Takes the entry at hjm() - 1 of the page collection that GetPages returns.
        return pages[pages.hjm() - 1];
    }

    internal PageSizeWriter GetPages()
    {
        // The cast only succeeds when the context's last entry is a PageSizeWriter; that entry is
        // treated as the current page collection.
        return (PageSizeWriter)this.instPage[this.instPage.hjm() - 1];
    }

    internal LayoutNode2 GetSlot()
    {
        return this.instPagination;
    }

    internal void SetSlot(LayoutNode2 value)
    {
        this.instPagination = value;
    }

    internal ConversionContext GetSource()
    {
        return this.instPage;
    }

    internal float GetScale()
    {
        return this.scale;
    }

    internal void SetScale(float value)
    {
        this.scale = value;
    }

    internal float GetHeight()
    {
        return this.height;
    }

    internal void SetHeight(float value)
    {
        this.height = value;
    }
}
