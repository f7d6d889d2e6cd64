/// <summary>
/// Sets blue to 255 times the parameter value and keeps alpha, red and green; CreateInstance
/// returns a new filter.
/// </summary>
internal class BlueChannelFilter : Effect
{
	public override Color ApplyAdjustment(Color color)
	{
		return new Color(color.GetAlpha(), color.GetRed(), color.GetGreen(), ColorMath.ToByte(255.0 * GetParameter().GetValue()));
	}

	protected override Effect CreateInstance()
	{
		return new BlueChannelFilter();
	}
}
