/// <summary>
/// Returns a color in the same color space whose single component is 255 times the operand's value,
/// rounded by MathUtil.Round (an operand of 0.2 gives 51), keeping the input's pattern and shading.
/// </summary>
internal class ByteScaleOperator : ColorFilter2
{
	public ByteScaleOperator()
	{
	}

	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.GetColorSpace(), MathUtil.Round(255d * GetOperand().GetValue()), color.GetPattern(), color.GetShading());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new ByteScaleOperator();
	}
}
