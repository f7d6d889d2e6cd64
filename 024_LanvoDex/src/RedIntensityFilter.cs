/// <summary>
/// Replaces each color's red channel with the effect's intensity times 255, converted by
/// ColorMath.ToByte, keeping alpha, green and blue; Create returns a new instance.
/// </summary>
internal class RedIntensityFilter : Effect
{
    public override Color Transform(Color A_0)
    {
        return new Color(A_0.GetAlpha(), ColorMath.ToByte(255d * GetIntensity().GetValue()), A_0.GetGreen(), A_0.GetBlue());
    }

    protected override Effect Create()
    {
        return new RedIntensityFilter();
    }
}
