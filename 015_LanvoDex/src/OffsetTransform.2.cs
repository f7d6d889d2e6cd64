/// <summary>
/// Adds the parameter to the level a ColorEditor reads from the input, then builds the result from
/// the original red value and the edited color.
/// </summary>
internal class OffsetTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		ColorEditor editor = new ColorEditor(color);
		editor.SetLevel(editor.GetLevel() + this.GetParameter().GetValue());
		return new ColorValue(color.Red(), editor.ToColor());
	}

	protected override ColorTransform Clone()
	{
		return new OffsetTransform();
	}
}
