/// <summary>
/// Multiplies the colour's second component by ᜂ().ᜀ(), keeping the other three.
/// </summary>
internal class ScaleXTransform : sprṳ
{
	public override sprṸ Scale(sprṸ color)
	{
		return new sprṸ(color.ᜁ(), spr᳸.ᜂ(color.ᜃ() * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override sprṳ Clone()
	{
		return new ScaleXTransform();
	}
}
