/// <summary>
/// Multiplies green by the parameter value and clamps the result to a byte. Alpha, red and blue
/// pass through unchanged.
/// </summary>
internal class GreenScaleFilter : ColorFilter
{
    
    public override ArgbColor Apply(ArgbColor A_0)
    {
        return new ArgbColor(A_0.GetAlpha(), A_0.GetRed(), ColorMath.ClampByte(A_0.GetGreen() * GetParameter().GetValue()), A_0.GetBlue());
    }
    
    protected override ColorFilter Clone()
    {
        return new GreenScaleFilter();
    }
}
