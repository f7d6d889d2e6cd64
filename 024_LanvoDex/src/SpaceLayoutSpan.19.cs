/// <summary>
/// A layout span whose only behavior is to report the Space span type.
/// </summary>
internal class SpaceLayoutSpan : LayoutSpanBase
{
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
