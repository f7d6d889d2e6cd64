/// <summary>
/// Produces new bounds whose second value is multiplied by the scale factor and rounded, leaving
/// the other three values unchanged.
/// </summary>
internal class ScaleSecondValue : Operator
{
    public override Bounds Apply(Bounds A_0)
    {
        return new Bounds(A_0.GetFirst(), MathUtil.Round(((float) A_0.GetSecond()) * this.GetScale().GetValue()), A_0.GetThird(), A_0.GetFourth());
    }

    protected override Operator CreateInstance()
    {
        return new ScaleSecondValue();
    }
}
