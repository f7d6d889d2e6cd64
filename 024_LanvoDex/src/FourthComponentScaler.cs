/// <summary>
/// Keeps a color's first three components and replaces the fourth with its product by the factor's
/// value, clamped by ColorMath.Clamp; Clone creates a fresh FourthComponentScaler.
/// </summary>
internal class FourthComponentScaler : ComponentScaler
{
    public override Color Transform(Color A_0)
    {
        return new Color(A_0.GetFirstComponent(), A_0.GetSecondComponent(), A_0.GetThirdComponent(), ColorMath.Clamp(A_0.GetFourthComponent() * this.GetFactor().GetValue()));
    }
    protected override ComponentScaler Clone()
    {
        return new FourthComponentScaler();
    }
}
