/// <summary>
/// Converts the color to HSL, adds the parameter to its hue, converts it back and keeps the
/// original alpha.
/// </summary>
internal class ShiftTransform : ColorEffect
{
	public override ColorValue Translate(ColorValue color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(hsl.Hue() + Parameter().Value());
		return new ColorValue(color.Alpha(), hsl.ToColor());
	}

	protected override ColorEffect CreateInstance()
	{
		return new ShiftTransform();
	}

	public ShiftTransform()
	{
	}
}
