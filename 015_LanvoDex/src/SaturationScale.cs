/// <summary>
/// Multiplies the sprᤸ value from ᜂ() by ᜂ().ᜀ(), writes it back, and keeps the first color
/// component.
/// </summary>
internal class SaturationScale : bv
{
	public override sprẮ Apply(sprẮ color)
	{
		sprᤸ adjusted = new sprᤸ(color);
		adjusted.ᜂ(adjusted.ᜂ() * ᜂ().ᜀ());
		return new sprẮ(color.ᜁ(), adjusted.ᜁ());
	}

	protected override bv Clone()
	{
		return new SaturationScale();
	}
}
