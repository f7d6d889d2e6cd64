/// <summary>
/// Adds 255 times the filter amount, converted by ColorMath.ToInt, to the green channel and leaves
/// alpha, red and blue unchanged; an amount of 0.2 adds 51.
/// </summary>
internal class GreenOffsetFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen() + ColorMath.ToInt(255.0 * this.GetAmount().GetValue()), color.GetBlue());
	}

	protected override ColorFilter CreateInstance()
	{
		return new GreenOffsetFilter();
	}
}
