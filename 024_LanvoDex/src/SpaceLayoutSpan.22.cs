/// <summary>
/// A layout span that reports its kind as BasicLayoutSpanType.Space through its override.
/// </summary>
internal class SpaceLayoutSpan : er
{
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType ᜀ()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
