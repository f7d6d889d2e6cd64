/// <summary>
/// Multiplies the sprᤸ value from ᜀ() by ᜂ().ᜀ(), stores it through ᜁ, and keeps the first
/// component.
/// </summary>
internal class LuminanceScale : bv
{
	public override sprẮ Apply(sprẮ color)
	{
		sprᤸ adjusted = new sprᤸ(color);
		adjusted.ᜁ(adjusted.ᜀ() * ᜂ().ᜀ());
		return new sprẮ(color.ᜁ(), adjusted.ᜁ());
	}

	protected override bv Clone()
	{
		return new LuminanceScale();
	}
}
