/// <summary>
/// Replaces only the third colour component with 255 times the operand value and keeps the others.
/// For example, 0.4 gives 102 before ToComponent.
/// </summary>
internal class OpacityTextState : TextStateBase
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(color.First(), color.Second(), MathHelper.ToComponent(255.0 * Operand().Value()), color.Fourth());
	}

	protected override TextStateBase CreateClone()
	{
		return new OpacityTextState();
	}
}
