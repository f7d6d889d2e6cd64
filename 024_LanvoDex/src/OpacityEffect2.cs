/// <summary>
/// Adds the effect's opacity, times 255 and rounded, to the color's alpha and keeps red, green and
/// blue.
/// </summary>
internal class OpacityEffect2 : Effect
{
	public override ArgbColor ApplyOpacity(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha() + MathHelper2.Round(255.0 * this.GetOpacity().GetValue()), color.GetRed(), color.GetGreen(), color.GetBlue());
	}

	protected override Effect Clone()
	{
		return new OpacityEffect2();
	}
}
