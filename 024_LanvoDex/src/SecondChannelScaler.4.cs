/// <summary>
/// Returns a copy of the color whose second channel is multiplied by ᜂ().ᜀ() and passed through
/// sprữ.ᜂ; other channels are unchanged.
/// </summary>
internal class SecondChannelScaler : spr⃛
{
    public override ArgbColor ScaleSecondChannel(ArgbColor a_color)
    {
		return new ArgbColor(a_color.ᜁ(), sprữ.ᜂ(a_color.ᜃ() * ᜂ().ᜀ()), a_color.ᜆ(), a_color.ᜄ());
	}

	protected override spr⃛ CreateSecondScaler()
    {
		return new SecondChannelScaler();
	}
}
