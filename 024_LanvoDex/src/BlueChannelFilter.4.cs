/// <summary>
/// Overwrites the blue channel with the parameter times 255, passed through ColorMath.ClampToByte
/// (0.5 gives 127.5 before that call), and keeps alpha, red and green.
/// </summary>
internal class BlueChannelFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), ColorMath.ClampToByte(255.0 * GetParameter().GetValue()));
	}

	protected override ColorFilter CreateCopy()
	{
		return new BlueChannelFilter();
	}
}
