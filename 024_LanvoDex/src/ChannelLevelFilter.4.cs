/// <summary>
/// Rebuilds a color, keeping three of its components and replacing the third with a level scaled by
/// 255.
/// </summary>
internal class ChannelLevelFilter : ColorFilter
{
	public override spr⃖ Apply(spr⃖ color)
	{
		return new spr⃖(color.ᜁ(), color.ᜃ(), sprỮ.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override ColorFilter Create()
	{
		return new ChannelLevelFilter();
	}

	public ChannelLevelFilter()
	{
	}
}
