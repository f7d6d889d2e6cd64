/// <summary>
/// Multiplies a color's first component by the factor's value, clamps the product, and passes it
/// with the original color to a new Color.
/// </summary>
internal class FirstComponentScaler : ComponentScaler
{
    public override Color Transform(Color A_0)
    {
        return new Color(ColorMath.Clamp(A_0.GetFirstComponent() * this.GetFactor().GetValue()), A_0);
    }
    protected override ComponentScaler Clone()
    {
        return new FirstComponentScaler();
    }
}
