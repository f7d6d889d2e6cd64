/// <summary>
/// Copies a sample's first three channels and raises the fourth by AngleMath.aixv of 255 times
/// iku().aiew(); the parameterless override returns a fresh instance.
/// </summary>
internal class ColorAlphaAdjuster : ColorEffect
{
    public override ColorSample __n4e07408562bedb8b60ce05c1(ColorSample A_0)
    {
        return new ColorSample(A_0.aany(), A_0.aanz(), A_0.aaoa(), A_0.aaob() + AngleMath.aixv(255.0 * iku().aiew()));
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        return new ColorAlphaAdjuster();
    }
}
