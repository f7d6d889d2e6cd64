/// <summary>
/// Builds a new text style whose size is the old size times the operand's value, keeping family,
/// style and color.
/// </summary>
internal class ScaleGlyphOperation : FontTemplate
{
	public override TextStyle Apply(TextStyle style)
	{
		// For example, size 12 with operand value 1.5 gives 18 before rounding.
		return new TextStyle(style.GetFamily(), NumberHelper.Round(style.GetSize() * this.GetOperand().GetValue()), style.GetStyle(), style.GetColor());
	}

	protected override FontTemplate Clone()
	{
		return new ScaleGlyphOperation();
	}
}
