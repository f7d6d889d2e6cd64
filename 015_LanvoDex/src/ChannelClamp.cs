/// <summary>
/// Multiplies the second, third and fourth color components by ᜂ().ᜀ() and keeps the first
/// component.
/// </summary>
internal class ChannelClamp : bv
{
	public ChannelClamp()
	{
	}

	public ChannelClamp(pd value)
	{
		ᜀ(value);
	}

	public override sprẮ Apply(sprẮ color)
	{
		int r = ScaleChannel(color.ᜃ());
		int g = ScaleChannel(color.ᜆ());
		int b = ScaleChannel(color.ᜄ());
		return new sprẮ(color.ᜁ(), r, g, b);
	}

	private int ScaleChannel(int channel)
	{
		double a = spr᪹.ᜀ(channel);
		a *= ᜂ().ᜀ();
		// Each channel goes through spr᪹.ᜀ, is bounded by AngleMath.ᜁ with 0.0 and 1.0, and
		// converts back.
		return spr᪹.ᜀ(AngleMath.ᜁ(a, 0.0, 1.0));
	}

	protected override bv Clone()
	{
		return new ChannelClamp();
	}
}
