/// <summary>
/// Layout span that identifies itself as a space by returning the Space span type.
/// </summary>
internal class SpaceLayoutSpan : LayoutSpanBase
{
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
