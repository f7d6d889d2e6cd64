/// <summary>
/// Replaces each color's alpha-related channel with this filter's alpha value scaled to a byte.
/// </summary>
internal class AlphaScaleFilter : OSMessageData
{
    #region Methods

    public override ColorDS Transform(ColorDS color)
    {
        // The third argument is 255 times GetAlpha's value, so 1.0 gives 255; the input color's
        // own alpha is never read.
        return new ColorDS(color.GetRed(), color.GetGreen(), ColorConverter.ToByte(255d * GetAlpha().GetValue()), color.GetBlue());
    }

    protected override OSMessageData CreateCopy()
    {
        // A fresh instance suffices because the class declares no fields of its own.
        return new AlphaScaleFilter();
    }

    #endregion
}
