/// <summary>
/// Adds the effect value, scaled by 255 and rounded, to the blue channel, so 0.1 adds
/// ColorMath.Round(25.5); alpha, red and green pass through unchanged.
/// </summary>
internal class BlueOffset : ColorEffect
{
public override Argb Apply(Argb color)
{
int α = color.Alpha();
int β = color.Red();
int γ = color.Green();
int δ = color.Blue();
double η = 255.0 * this.GetValue().ToDouble();
δ += ColorMath.Round(η);
return new Argb(α, β, γ, δ);
}
    
protected override ColorEffect CreateInstance()
{
return new BlueOffset();
}
}
