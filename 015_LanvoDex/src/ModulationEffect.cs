/// <summary>
/// Scales only the third color component by the parameter value, passing the other three through
/// unchanged.
/// </summary>
internal class ModulationEffect : ColorEffect
{
    public override Color Apply(Color color)
    {
        // Example: a third component of 0.8 with a parameter of 0.5 gives 0.4 before clamping.
        return new Color(color.GetFirst(), color.GetSecond(), MathUtil.Clamp(color.GetThird() * GetParameter().GetValue()), color.GetFourth());
    }
    protected override ColorEffect Clone()
    {
        return new ModulationEffect();
    }
}
