/// <summary>
/// Replaces the color's third component with the parameter's fraction times 255, rounded, and keeps
/// the other three.
/// </summary>
internal class OpacityModifier : ActionElement
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		return new ArgbColor(A_0.GetFirstComponent(), A_0.GetSecondComponent(), MathUtil2.RoundInt(255d * this.GetParameter().GetFraction()), A_0.GetLastComponent());
	}

	protected override ActionElement CreateInstance()
	{
		return new OpacityModifier();
	}
}
