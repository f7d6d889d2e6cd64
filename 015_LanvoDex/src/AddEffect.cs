/// <summary>
/// Adds ᜂ().ᜀ() to the ᜃ() value of an spr᤹ copy of the color, stores the sum through ᜀ, and
/// rebuilds the color with color.ᜁ() kept.
/// </summary>
internal class AddEffect : AdjusterBase
{
	public override sprẢ Apply(sprẢ color)
	{
		spr᤹ adjusted = new spr᤹(color);
		adjusted.ᜀ(adjusted.ᜃ() + ᜂ().ᜀ());
		return new sprẢ(color.ᜁ(), adjusted.ᜁ());
	}

	protected override AdjusterBase CreateInstance()
	{
		return new AddEffect();
	}
}
