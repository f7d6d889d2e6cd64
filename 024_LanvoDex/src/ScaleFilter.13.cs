/// <summary>
/// Converts the color to an AngleValue, sets its angle to the filter parameter, and rebuilds the
/// color with the original alpha.
/// </summary>
internal class ScaleFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		AngleValue angle = new AngleValue(color);
		angle.SetAngle(GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), angle.ToColor());
	}

	protected override ColorFilter CreateInstance()
	{
		return new ScaleFilter();
	}
}
