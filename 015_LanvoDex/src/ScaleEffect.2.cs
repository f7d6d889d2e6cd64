/// <summary>
/// Multiplies component ᜂ of an spr᤹ copy of the color by ᜂ().ᜀ() and rebuilds the color with
/// color.ᜁ() kept.
/// </summary>
internal class ScaleEffect : AdjusterBase
{
	public override sprẢ Apply(sprẢ color)
	{
		spr᤹ adjusted = new spr᤹(color);
		adjusted.ᜂ(adjusted.ᜂ() * ᜂ().ᜀ());
		return new sprẢ(color.ᜁ(), adjusted.ᜁ());
	}

	protected override AdjusterBase CreateInstance()
	{
		return new ScaleEffect();
	}
}
