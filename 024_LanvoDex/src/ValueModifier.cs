/// <summary>
/// Sets the adjustable colour value to the modifier's parameter.
/// </summary>
internal class ValueModifier : ColorModifier
{
	public override ColorValue Apply(ColorValue color)
	{
		ColorBuilder builder = new ColorBuilder(color);
		builder.SetValue(Parameter().Value());
		return new ColorValue(color.GetAlpha(), builder.ToRgb());
	}

	protected override ColorModifier CreateInstance()
	{
		return new ValueModifier();
	}
}
