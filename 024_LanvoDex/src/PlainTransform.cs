/// <summary>
/// Overwrites the color's component value with the parameter's value, discarding the old one, and
/// keeps the original alpha; CreateInstance returns a new PlainTransform.
/// </summary>
internal class PlainTransform : ColorTransform
{
	public override Color Transform(Color color)
	{
		ColorComponents components = new ColorComponents(color);
		components.SetValue(GetParameter().GetValue());
		return new Color(color.GetAlpha(), components.ToValue());
	}

	protected override ColorTransform CreateInstance()
	{
		return new PlainTransform();
	}
}
