/// <summary>
/// Rescales an element's length by the context scale, rounded, keeping its offset, style and tag;
/// CreateTransform returns a new instance.
/// </summary>
internal class ScaledLayoutElement : LayoutTransform
{
	public override StatePair ScaleElement(StatePair state)
	{
		return new StatePair(state.GetOffset(), NumberHelper.Round(state.GetLength() * GetContext().GetScale()), state.GetStyle(), state.GetTag());
	}

	protected override LayoutTransform CreateTransform()
	{
		return new ScaledLayoutElement();
	}

	public ScaledLayoutElement()
	{
	}
}
