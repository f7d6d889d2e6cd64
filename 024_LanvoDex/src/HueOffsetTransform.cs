/// <summary>
/// This class represents a color transform that shifts the hue of a given
/// color by the amount of the transform, keeping the color's alpha.
/// </summary>
internal class HueOffsetTransform : ColorTransform
{

	/// <summary>
	/// Transforms the specified color.
	/// </summary>
	/// <param name="color">Color to transform.</param>
	/// <returns>Transformed color.</returns>
	public override ColorValue2 Transform(ColorValue2 color)
	{
		HsbColor hsb = new HsbColor(color);
		hsb.SetHue(hsb.GetHue() + this.GetAmount().GetValue());
		// Alpha comes from the input color rather than the HSB result, so transparency stays
		// unchanged while only the hue shifts.
		return new ColorValue2(color.Alpha, hsb.ToRgb());
	}

	/// <summary>
	/// Makes a copy of this object.
	/// </summary>
	/// <returns>Cloned color transform.</returns>
	protected override ColorTransform CreateCopy()
	{
		HueOffsetTransform clone = new HueOffsetTransform();
		return clone;
	}
}
