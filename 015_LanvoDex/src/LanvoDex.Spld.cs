/// <summary>
/// Returns a new color whose alpha is Round(255 × operand), for example Round(127.5) for 0.5,
/// passing the other channels through.
/// </summary>
internal class AlphaOperator : Operator
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Channel1(), color.Channel2(), AngleMath.Round(255.0 * this.Operand().Value()), color.Channel3());
    }

    protected override Operator Clone()
    {
        return new AlphaOperator();
    }
}
