/// <summary>
/// Shifts the adjustable colour value by the modifier's parameter.
/// </summary>
internal class OffsetModifier : ColorModifier
{
	public override ColorValue Apply(ColorValue color)
	{
		ColorBuilder builder = new ColorBuilder(color);
		builder.SetValue(builder.GetValue() + Parameter().Value());
		return new ColorValue(color.GetAlpha(), builder.ToRgb());
	}

	protected override ColorModifier CreateInstance()
	{
		return new OffsetModifier();
	}
}
