/// <summary>
/// Sets every pixel's hue to the stored angle as a fraction of a full turn, keeping its original
/// alpha; Clone copies that angle into a new filter.
/// </summary>
internal class HueRotationFilter : ColorTransform
{
	private Angle rotation;

	[System.Runtime.CompilerServices.SpecialName]
	public Angle GetRotation()
	{
		return rotation;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRotation(Angle A_0)
	{
		rotation = A_0;
	}

	public override ColorPixel Transform(ColorPixel A_0)
	{
		HslPixel val = new HslPixel(A_0);
		// For example, 90 degrees gives hue 0.25.
		val.SetHue(GetRotation().GetDegrees() / 360.0);
		return new ColorPixel(A_0.GetAlpha(), val.ToColor());
	}

	public override ImageFilter Clone()
	{
		HueRotationFilter val = new HueRotationFilter();
		val.SetRotation(GetRotation());
		return val;
	}
}
