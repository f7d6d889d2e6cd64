/// <summary>
/// Sets each color's brightness to 255 times the effect intensity, ignoring the input brightness
/// and keeping hue, saturation and alpha.
/// </summary>
internal class BrightnessEffect : EffectBase
{
	public override ColorComponents Apply(ColorComponents color)
	{
		return new ColorComponents(color.Hue(), color.Saturation(), AngleMath.RoundToByte(255d * base.Intensity().Value()), color.Alpha());
	}

	protected override EffectBase CreateInstance()
	{
		return new BrightnessEffect();
	}
}
