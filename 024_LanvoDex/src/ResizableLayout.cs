/// <summary>
/// Delegates layout to a new DefaultLayoutEngine built from ksq() and kso, passing the size and the
/// options' ajzs() value.
/// </summary>
internal class ResizableLayout : LayoutBase {
    public ResizableLayout(LayoutContext A_0, LayoutOptions A_1) : base(A_0, A_1) {
    }
    protected override ContentStream2 ComputeLayout(System.Drawing.SizeF A_0, MeasureOptions A_1) {
        LayoutEngine paraLayouter = new DefaultLayoutEngine(ksq(), kso);
        return paraLayouter.kqw(A_0, A_1.ajzs());
    }
}
