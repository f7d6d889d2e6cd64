/// <summary>
/// A layout span whose GetSpanType override always reports BasicLayoutSpanType.Space and which adds
/// no other members of its own.
/// </summary>
internal class SpaceLayoutSpan : LayoutSpan {
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType() {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
