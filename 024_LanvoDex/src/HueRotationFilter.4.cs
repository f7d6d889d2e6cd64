/// <summary>
/// Shifts each color's hue by its stored ColorInfo value, converting to HSL and back to RGB.
/// </summary>
internal class HueRotationFilter : ColorFilter2
{
	[System.Runtime.CompilerServices.SpecialName]
	public ColorInfo GetColor()
	{
		return color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColor(ColorInfo A_0)
	{
		color = A_0;
	}

	public override ColorValue Transform(ColorValue A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		// The value is divided by 360, so 90 adds 0.25 to the hue.
		hslColor.SetHue(hslColor.GetHue() + GetColor().GetValue() / 360.0);
		// The first component is carried over unchanged.
		return new ColorValue(A_0.GetFirst(), hslColor.ToRgb());
	}

	public override FilterBase Clone()
	{
		HueRotationFilter hueRotationFilter = new HueRotationFilter();
		hueRotationFilter.SetColor(GetColor());
		return hueRotationFilter;
	}

	public HueRotationFilter()
	{
		color = new ColorInfo();
	}
}
