/// <summary>
/// Scales each color's saturation by the effect intensity and rounds it to a byte, keeping hue,
/// brightness and alpha.
/// </summary>
internal class SaturationEffect : EffectBase
{
	public override ColorComponents Apply(ColorComponents color)
	{
		return new ColorComponents(color.Hue(), AngleMath.RoundToByte(color.Saturation() * base.Intensity().Value()), color.Brightness(), color.Alpha());
	}

	protected override EffectBase CreateInstance()
	{
		return new SaturationEffect();
	}
}
