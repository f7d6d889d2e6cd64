/// <summary>
/// Advances a value by adding the current step's amount to its offset, keeping the original key.
/// </summary>
internal class PositionAdvancer : FontDataReader2
{
	public override ColorValue2 Advance(ColorValue2 value)
	{
		AlphaEditor editor = new AlphaEditor(value);
		// Example: offset 3 with a step amount of 2 becomes 5.
		editor.SetOffset(editor.GetOffset() + GetStep().GetAmount());
		return new ColorValue2(value.GetKey(), editor.GetResult());
	}

	protected override FontDataReader2 Clone()
	{
		return new PositionAdvancer();
	}
}
