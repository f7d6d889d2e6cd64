/// <summary>
/// Wraps the color in a Deflater, adds the operand's value to its value, and returns a new color in
/// the same color space built from the resulting components.
/// </summary>
internal class AddOperator : ColorFilter2
{
	public AddOperator()
	{
	}

	public override ColorValue Apply(ColorValue color)
	{
		Deflater deflater = new Deflater(color);
		deflater.SetValue(deflater.GetValue() + GetOperand().GetValue());
		return new ColorValue(color.GetColorSpace(), deflater.GetComponents());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new AddOperator();
	}
}
