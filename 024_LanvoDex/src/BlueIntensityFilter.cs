/// <summary>
/// Replaces each color's blue channel with the effect's intensity times 255, converted by
/// ColorMath.ToByte, keeping alpha, red and green; Create returns a new instance.
/// </summary>
internal class BlueIntensityFilter : Effect
{
    public override Color Transform(Color A_0)
    {
        return new Color(A_0.GetAlpha(), A_0.GetRed(), A_0.GetGreen(), ColorMath.ToByte(255d * GetIntensity().GetValue()));
    }

    protected override Effect Create()
    {
        return new BlueIntensityFilter();
    }
}
