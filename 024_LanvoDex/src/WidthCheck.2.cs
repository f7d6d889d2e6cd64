/// <summary>
/// Fits when the provided value is at least the bounds' width, so equality fits.
/// </summary>
internal class WidthCheck : CssComparison
{

    public WidthCheck(CssToken A_0, CssToken A_1) 
        : base(A_0, A_1)
    {
    }

    public override bool Fits(LayoutContext A_0)
    {
        return GetValueProvider().GetValue() >= A_0.GetBounds().Width;
    }
}
