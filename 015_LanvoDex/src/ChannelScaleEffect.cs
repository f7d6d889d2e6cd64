/// <summary>
/// Each of the components ᜃ, ᜆ and ᜄ is converted through spr᪴.ᜀ, multiplied by ᜂ().ᜀ(), passed to
/// ColorMath.ᜁ with bounds 0 and 1, and converted back, while color.ᜁ() is kept. The settings
/// constructor hands its argument to ᜀ.
/// </summary>
internal class ChannelScaleEffect : AdjusterBase
{
	public ChannelScaleEffect()
	{
	}

	public ChannelScaleEffect(ColorSettings settings)
	{
		ᜀ(settings);
	}

	public override sprẢ Apply(sprẢ color)
	{
		int a = ScaleChannel(color.ᜃ());
		int b = ScaleChannel(color.ᜆ());
		int c = ScaleChannel(color.ᜄ());
		return new sprẢ(color.ᜁ(), a, b, c);
	}

	private int ScaleChannel(int channel)
	{
		double a = spr᪴.ᜀ(channel);
		a *= ᜂ().ᜀ();
		return spr᪴.ᜀ(ColorMath.ᜁ(a, 0.0, 1.0));
	}

	protected override AdjusterBase CreateInstance()
	{
		return new ChannelScaleEffect();
	}
}
