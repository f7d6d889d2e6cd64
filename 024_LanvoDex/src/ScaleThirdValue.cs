/// <summary>
/// Produces new bounds whose third value is multiplied by the scale factor and rounded, leaving the
/// other three values unchanged.
/// </summary>
internal class ScaleThirdValue : Operator
{
    public override Bounds Apply(Bounds A_0)
    {
        return new Bounds(A_0.GetFirst(), A_0.GetSecond(), MathUtil.Round(((float) A_0.GetThird()) * this.GetScale().GetValue()), A_0.GetFourth());
    }

    protected override Operator CreateInstance()
    {
        return new ScaleThirdValue();
    }
}
