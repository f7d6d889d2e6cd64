/// <summary>
/// Converts the color to an AngleValue, adds the filter parameter to its angle, and rebuilds the
/// color with the original alpha.
/// </summary>
internal class OffsetFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		AngleValue angle = new AngleValue(color);
		angle.SetAngle(angle.GetAngle() + GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), angle.ToColor());
	}

	protected override ColorFilter CreateInstance()
	{
		return new OffsetFilter();
	}
}
