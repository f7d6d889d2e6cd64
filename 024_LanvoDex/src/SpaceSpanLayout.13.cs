/// <summary>
/// Span layout whose only behaviour is reporting the Space span type.
/// </summary>
internal class SpaceSpanLayout : SpanLayoutBase
{
    /// <summary>
    /// Always returns Space and reads no state.
    /// </summary>
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType __n5feceb66ffc86f38d952786c()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
