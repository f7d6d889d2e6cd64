using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Define the transparent color for a Glyph.
/// </summary>
internal class AlphaFilter : ColorEffectBase
{
	public override ḅ Apply(ḅ A_0)
	{
		return new ḅ(A_0.ᜁ(), A_0.ᜃ(), MathUtil.ᜂ(255.0 * this.ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override ColorEffectBase Clone()
	{
		return new AlphaFilter();
	}
}
