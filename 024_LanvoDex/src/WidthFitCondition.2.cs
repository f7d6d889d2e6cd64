/// <summary>
/// Media condition that holds when the declared value, read as a float, is at least the viewport
/// width.
/// </summary>
internal class WidthFitCondition : MediaFeatureCondition
{
    /// <inheritdoc />
    public WidthFitCondition(CssDeclaration name, CssDeclaration value)
        : base(name, value)
    {
    }

    /// <inheritdoc />
    public override bool MeetsWidth(MediaContext context)
    {
        return this.Value().ToFloat() >= context.Viewport().Width;
    }
}
