/// <summary>
/// Builds a new color whose third component is 255 times the state's opacity, keeping cyan, magenta
/// and key.
/// </summary>
internal class OpacityFilter : FilterBase
{
    public override Color Apply(Color color)
    {
        // For example, an opacity of 1.0 gives 255 before ColorMath.ClampToUByte is applied.
        return new Color(color.Cyan, color.Magenta, ColorMath.ClampToUByte(255d * GetState().GetOpacity()), color.Key);
    }

    /// <summary>
    /// Returns a new filter each time rather than this instance.
    /// </summary>
    protected override FilterBase Create()
    {
        return new OpacityFilter();
    }

    public OpacityFilter()
    {
    }
}
