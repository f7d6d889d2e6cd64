/// <summary>
/// Sets a ColorEditor's level on the input to the parameter value, then builds the result from the
/// original red and the editor's color.
/// </summary>
internal class AssignTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		ColorEditor editor = new ColorEditor(color);
		editor.SetLevel(this.GetParameter().GetValue());
		return new ColorValue(color.Red(), editor.ToColor());
	}

	protected override ColorTransform Clone()
	{
		return new AssignTransform();
	}
}
