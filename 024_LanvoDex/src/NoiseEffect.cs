/// <summary>
/// Adds a random amount, a fraction of 255, to each color's value.
/// </summary>
internal class NoiseEffect : Effect
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetValue() + MathHelper.Round(255.0 * GetRandom().NextDouble()), color);
    }

    protected override Effect Create()
    {
        return new NoiseEffect();
    }
}
