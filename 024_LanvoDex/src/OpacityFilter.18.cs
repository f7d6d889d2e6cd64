/// <summary>
/// Builds a new ArgbColor from the input and Opacity.Amount times 255, rounded; for example, 0.4
/// gives 102.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	public override ArgbColor WithOpacity(ArgbColor A_0)
	{
		return new ArgbColor(MathHelper.Round(255d * this.get_Opacity().get_Amount()), A_0);
	}

	protected override ColorFilter CreateCopy()
	{
		return new OpacityFilter();
	}
}
