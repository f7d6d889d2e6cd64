/// <summary>
/// Always supplies BasicLayoutSpanType.Space whenever the layout asks this provider for its span
/// type.
/// </summary>
internal class SpaceSpanProvider : SpanTypeProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
