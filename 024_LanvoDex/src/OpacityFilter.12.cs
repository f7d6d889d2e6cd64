/// <summary>
/// Copies the input color's space, components and pattern, adding a value of 255 times the
/// parameter, rounded; a parameter of 1 gives 255.
/// </summary>
internal class OpacityFilter : ColorFilterBase
{
    // Overriden method.
    public override FilterColor Apply(FilterColor color)
    {
        return new FilterColor(color.GetColorSpace(), color.GetComponents(), color.GetPattern(), MathHelper.Round(255d * (GetParameter().GetValue())));
    }
    protected override ColorFilterBase CreateNew()
    {
        return new OpacityFilter();
    }
}
