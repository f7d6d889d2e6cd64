/// <summary>
/// Multiplies only the second colour component by the operand value and leaves the other three
/// unchanged. For example, 200 × 0.5 = 100.
/// </summary>
internal class ScaleTextState : TextStateBase
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(color.First(), MathHelper.ToComponent((double)color.Second() * Operand().Value()), color.Third(), color.Fourth());
	}

	protected override TextStateBase CreateClone()
	{
		return new ScaleTextState();
	}
}
