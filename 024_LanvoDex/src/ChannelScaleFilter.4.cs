/// <summary>
/// Sets red to 255 times the parameter value and keeps alpha, green and blue; CreateInstance
/// returns a new filter.
/// </summary>
internal class ChannelScaleFilter : Effect
{
	public override Color ApplyAdjustment(Color color)
	{
		return new Color(color.GetAlpha(), ColorMath.ToByte(255.0 * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
	}

	protected override Effect CreateInstance()
	{
		return new ChannelScaleFilter();
	}
}
