/// <summary>
/// 饱和度调制颜色效果。
/// </summary>
internal class PolarPlaneTransform : ColorEffect
{
	/// <summary>
	/// Multiplies saturation by the parameter value and clamps it, keeping hue, luminance and alpha
	/// as they are; for example, a factor of 0.5 halves saturation.
	/// </summary>
	public override Color Transform(Color color)
	{
		return new Color(color.Hue, ColorMath.Clamp(color.Saturation * this.Parameter.Value), color.Luminance, color.Alpha);
	}

	protected override ColorEffect Create()
	{
		return new PolarPlaneTransform();
	}
}
