/// <summary>
/// Adds the parameter's value to the color's current component value and keeps the original alpha;
/// CreateInstance supplies a new object of this same kind.
/// </summary>
internal class AccumulatingTransform : ColorTransform
{
	public override Color Transform(Color color)
	{
		ColorComponents components = new ColorComponents(color);
		components.SetValue(components.GetValue() + GetParameter().GetValue());
		return new Color(color.GetAlpha(), components.ToValue());
	}

	protected override ColorTransform CreateInstance()
	{
		return new AccumulatingTransform();
	}
}
