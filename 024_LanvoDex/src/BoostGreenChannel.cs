/// <summary>
/// Adds ClampToByte of 255 times the effect amount to green, keeping red, blue and alpha; Duplicate
/// returns a fresh instance.
/// </summary>
internal class BoostGreenChannel : ColorEffect
{
	public override PixelColor Apply(PixelColor color)
	{
		return new PixelColor(color.GetRed(), color.GetGreen() + ColorMath.ClampToByte(255.0 * GetAmount().GetValue()), color.GetBlue(), color.GetAlpha());
	}

	protected override ColorEffect Duplicate()
	{
		return new BoostGreenChannel();
	}
}
