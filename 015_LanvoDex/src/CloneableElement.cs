internal class CloneableElement : RenderStepBase, ColorModifier
{
	public override ColorModifier Clone()
	{
		return new CloneableElement();
	}

	public CloneableElement()
	{
	}
}
