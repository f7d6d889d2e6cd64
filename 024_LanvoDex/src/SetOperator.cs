/// <summary>
/// Wraps the color in a Deflater, overwrites its value with the operand's value, and returns a new
/// color in the same color space from the components.
/// </summary>
internal class SetOperator : ColorFilter2
{
	public SetOperator()
	{
	}

	public override ColorValue Apply(ColorValue color)
	{
		Deflater deflater = new Deflater(color);
		deflater.SetValue(GetOperand().GetValue());
		return new ColorValue(color.GetColorSpace(), deflater.GetComponents());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new SetOperator();
	}
}
