/// <summary>
/// Wraps the color in a Deflater, multiplies its amount by the operand's value, and returns a new
/// color in the same color space from the adjusted components.
/// </summary>
internal class MultiplyOperator : ColorFilter2
{
	public MultiplyOperator()
	{
	}

	public override ColorValue Apply(ColorValue color)
	{
		Deflater deflater = new Deflater(color);
		deflater.SetAmount(deflater.GetAmount() * GetOperand().GetValue());
		return new ColorValue(color.GetColorSpace(), deflater.GetComponents());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new MultiplyOperator();
	}
}
