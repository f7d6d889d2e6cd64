/// <summary>
/// Sets the third component to 255 times ᜂ().ᜀ(), passing ᜁ, ᜃ and ᜄ unchanged.
/// </summary>
internal class ScaleYTransform : sprṳ
{
	public override sprṸ Scale(sprṸ color)
	{
		return new sprṸ(color.ᜁ(), color.ᜃ(), spr᳸.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override sprṳ Clone()
	{
		return new ScaleYTransform();
	}
}
