/// <summary>
/// Style that draws nothing: ApplyTo leaves the axes untouched, ResolveColor always yields
/// ArgbColor.Empty, and Clone returns a fresh instance.
/// </summary>
internal class EmptyBrush : AxisDefinition, ILineStyle
{
    #region Constructor
    public EmptyBrush()
    {
    }
    #endregion

    #region Override methods
    public override void ApplyTo(AxisCollection axes)
    {
    }

    public override AxisDefinition Clone()
    {
        return new EmptyBrush();
    }

    public override ArgbColor ResolveColor(StyleContext context)
    {
        return ArgbColor.Empty;
    }
    #endregion
}
