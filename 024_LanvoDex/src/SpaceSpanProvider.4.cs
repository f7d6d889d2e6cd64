/// <summary>
/// Reports BasicLayoutSpanType.Space through its GetSpanType override, declares no fields, and has
/// only a parameterless constructor.
/// </summary>
internal class SpaceSpanProvider : ep
{
    [global::System.Runtime.CompilerServices.SpecialName]
    public override global::LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType GetSpanType()
    {
        return global::LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }

    public SpaceSpanProvider()
    {
    }
}
