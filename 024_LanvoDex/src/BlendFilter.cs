/// <summary>
/// Passes the color through a ColorAdjuster set to the parameter's value, then pairs the input's
/// first component with the adjuster's result.
/// </summary>
internal class BlendFilter : ColorFilter
{
    #region Overrides of ColorFilter

    public override ColorValue Apply(ColorValue A_0)
    {
        ColorAdjuster a = new ColorAdjuster(A_0);
        a.SetLevel(GetParameter().GetValue());
        return new ColorValue(A_0.GetFirst(), a.GetResult());
    }

    protected override ColorFilter CreateInstance()
    {
        return new BlendFilter();
    }

    #endregion
}
