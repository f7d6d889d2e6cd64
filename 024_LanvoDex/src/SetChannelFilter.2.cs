/// <summary>
/// Replaces green with ClampToByte of 255 times the amount, ignoring the incoming green; amount 0.5
/// passes 127.5 to ClampToByte.
/// </summary>
internal class SetChannelFilter : ColorEffect
{
	public override PixelColor Apply(PixelColor color)
	{
		return new PixelColor(color.GetRed(), ColorMath.ClampToByte(255.0 * GetAmount().GetValue()), color.GetBlue(), color.GetAlpha());
	}

	protected override ColorEffect Duplicate()
	{
		return new SetChannelFilter();
	}
}
