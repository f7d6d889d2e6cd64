/// <summary>
/// Returns a new color whose third component is raised by the opacity value times 255, rounded; the
/// other three components pass through unchanged.
/// </summary>
internal class OpacityColorFilter : ColorFilter
{
    public override FilterColor ApplyOpacity(FilterColor A_0)
    {
        // An opacity of 1.0 adds 255 to the third component, and this line does not clamp the sum.
        return new FilterColor(A_0.GetFirstComponent(), A_0.GetSecondComponent(), A_0.GetThirdComponent() + ColorConverter.RoundToInt(255d * GetOpacity().GetValue()), A_0.GetFourthComponent());
    }

    protected override ColorFilter CreateFilter()
    {
        return new OpacityColorFilter();
    }
}
