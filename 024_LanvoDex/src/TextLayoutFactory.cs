using System.Drawing;

internal class TextLayoutFactory : ImageDecoder2
{
    public TextLayoutFactory(PageContext3 element, RenderOptions4 parent)
        : base(element, parent)
    {

    }

    //<summary>
    //Do layouting in the current page with the given size.
    //</summary>
    //<param name="currentPageSize">Size of the current page.</param>
    //<param name="param">The layout parameters.</param>
    //<returns>Result layout.</returns>
    protected override LayoutNode CreateLayout(SizeF currentPageSize, ImageResolver param)
    {
        // A fresh engine is built on every call rather than kept on this instance.
        LayoutEngine layoutEngine = new DefaultLayoutEngine(lwu(), lws);
        // Layout is bounded by the given current page size.
        return layoutEngine.lva(currentPageSize, param.aosp());
    }
}
