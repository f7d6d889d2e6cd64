/// <summary>
/// Multiplies the green channel by the parameter's value and clamps the result, leaving alpha, red
/// and blue unchanged.
/// </summary>
internal class GreenScaleTransform : ColorTransformBase
{
    public override ArgbColor Transform(ArgbColor A_0)
    {
        return new ArgbColor(A_0.GetAlpha(), A_0.GetRed(), ColorMath.Clamp(A_0.GetGreen() * GetParameter().GetValue()), A_0.GetBlue());
    }

    protected override ColorTransformBase CreateCopy()
    {
        // No parameter value is passed to the new instance here.
        return new GreenScaleTransform();
    }
}
