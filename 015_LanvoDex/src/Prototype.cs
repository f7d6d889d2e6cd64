internal class Prototype : RenderStepBase, ColorModifier
{
	public override ColorModifier __n4e07408562bedb8b60ce05c1()
	{
		return new Prototype();
	}

	public Prototype()
	{
	}
}
