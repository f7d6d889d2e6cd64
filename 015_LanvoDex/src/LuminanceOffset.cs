/// <summary>
/// Adds ᜂ().ᜀ() to the sprᤸ value from ᜃ(), stores it through ᜀ, and keeps the first component.
/// </summary>
internal class LuminanceOffset : bv
{
	public override sprẮ Apply(sprẮ color)
	{
		sprᤸ adjusted = new sprᤸ(color);
		adjusted.ᜀ(adjusted.ᜃ() + ᜂ().ᜀ());
		return new sprẮ(color.ᜁ(), adjusted.ᜁ());
	}

	protected override bv Clone()
	{
		return new LuminanceOffset();
	}
}
