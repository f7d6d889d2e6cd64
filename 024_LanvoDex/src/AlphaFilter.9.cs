/// <summary>
/// Replaces a pixel's alpha with the operand value scaled by 255, keeping its color space,
/// components and tint.
/// </summary>
internal class AlphaFilter : PixelFilter {
    public AlphaFilter()
    { }

    public override ArgbColor Apply(ArgbColor A_0)
    {
        // An operand of 1 gives alpha 255.
        return new ArgbColor(A_0.GetColorSpace(), A_0.GetComponents(), A_0.GetTint(), MathUtils.ToInt(255d * GetOperand().GetValue()));
    }

    protected override PixelFilter CreateInstance()
    {
        return new AlphaFilter();
    }
}
