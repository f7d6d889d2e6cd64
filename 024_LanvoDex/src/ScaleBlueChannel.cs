/// <summary>
/// Multiplies blue by the effect amount through ClampToByte, so blue 200 at amount 0.5 gives 100;
/// other channels pass unchanged.
/// </summary>
internal class ScaleBlueChannel : ColorEffect
{
	public override PixelColor Apply(PixelColor color)
	{
		return new PixelColor(color.GetRed(), color.GetGreen(), ColorMath.ClampToByte(color.GetBlue() * GetAmount().GetValue()), color.GetAlpha());
	}

	protected override ColorEffect Duplicate()
	{
		return new ScaleBlueChannel();
	}
}
