/// <summary>
/// Multiplies red by the parameter and rounds, then builds the result from that value and the input
/// color.
/// </summary>
internal class ScaleLeadingTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(MathUtil.Round((double)color.Red() * this.GetParameter().GetValue()), color);
	}

	protected override ColorTransform Clone()
	{
		return new ScaleLeadingTransform();
	}
}
