/// <summary>
/// Returns a new color whose second channel is multiplied by the operand and rounded, passing
/// Channel1, Alpha and Channel3 through.
/// </summary>
internal class ChannelScaleOperator : Operator
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Channel1(), AngleMath.Round(color.Channel2() * this.Operand().Value()), color.Alpha(), color.Channel3());
    }

    protected override Operator Clone()
    {
        return new ChannelScaleOperator();
    }
}
