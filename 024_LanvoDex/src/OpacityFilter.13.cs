/// <summary>
/// Overwrites the red channel with the parameter times 255, passed through ColorMath.ClampToByte,
/// and keeps alpha, green and blue as given.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), ColorMath.ClampToByte(255.0 * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
	}

	protected override ColorFilter CreateCopy()
	{
		return new OpacityFilter();
	}
}
