/// <summary>
/// Lays out a page by running a new flow layout pass over the available size and the result of the
/// measure context's aane().
/// </summary>
internal class PageLayoutEngine : LayoutEngineBase {
    public PageLayoutEngine(LayoutContext context, LayoutOptions options) : base(context, options) {
    }
    protected override LayoutResult __n5feceb66ffc86f38d952786c(System.Drawing.SizeF availableSize, MeasureContext measureContext) {
        // A fresh pass is built on every call from hfl() and hfj, so no pass state is kept between
        // layouts.
        ILayoutPass layoutPass = new FlowLayoutPass(hfl(), hfj);
        return layoutPass.hdr(availableSize, measureContext.aane());
    }
}
