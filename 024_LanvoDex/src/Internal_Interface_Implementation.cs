/// <summary>
/// Two layout pieces: a processor that passes each layout request to a new LayoutEngine, limited by
/// the state's bounds, and a span layout that always reports its span type as Space.
/// </summary>
internal class SizedLayoutProcessor : LayoutBase2 {
    public SizedLayoutProcessor(LayoutContext A_0, LayoutOptions A_1) : base(A_0, A_1) {
    }
    protected override LabelElement LayoutCore(System.Drawing.SizeF A_0, LayoutState2 A_1) {
        // A new engine is built on every call from the current context and Options, so no engine
        // state carries over between layouts.
        ILayoutEngine a = new LayoutEngine(GetContext(), Options);
        return a.Layout(A_0, A_1.GetBounds());
    }
}

internal class SpaceSpanLayout : SpanLayoutBase {
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType() {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
    public SpaceSpanLayout() {
    }
}
