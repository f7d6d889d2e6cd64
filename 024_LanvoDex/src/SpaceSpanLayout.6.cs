/// <summary>
/// A span layout whose only behavior is to report its type as Space; it holds no state of its own.
/// </summary>
internal class SpaceSpanLayout : SpanLayoutBase {
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType {
        get {
            // Every instance returns the same constant, whatever state the base class holds.
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
        }
    }

    public SpaceSpanLayout() {
    }
}
