/// <summary>
/// Passes ᜂ().ᜀ() to sprᤸ.ᜀ on a copy of the color and keeps its first component.
/// </summary>
internal class ChannelReset : bv
{
	public override sprẮ Apply(sprẮ color)
	{
		sprᤸ adjusted = new sprᤸ(color);
		adjusted.ᜀ(ᜂ().ᜀ());
		return new sprẮ(color.ᜁ(), adjusted.ᜁ());
	}

	protected override bv Clone()
	{
		return new ChannelReset();
	}
}
