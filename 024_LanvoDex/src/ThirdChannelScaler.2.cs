/// <summary>
/// Returns a copy of the color whose third channel is set to 255 times ᜂ().ᜀ(), ignoring its old
/// value; other channels are unchanged.
/// </summary>
internal class ThirdChannelScaler : spr⃛
{
    public override ArgbColor ScaleThirdChannel(ArgbColor a_color)
    {
		return new ArgbColor(a_color.ᜁ(), a_color.ᜃ(), sprữ.ᜂ(255.0 * ᜂ().ᜀ()), a_color.ᜄ());
	}

	protected override spr⃛ CreateThirdScaler()
    {
		return new ThirdChannelScaler();
	}
}
