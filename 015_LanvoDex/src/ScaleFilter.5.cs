using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Scales the second component of a color by the effect's factor.
/// </summary>
internal class ScaleFilter : ColorEffectBase
{
	public override ḅ Apply(ḅ A_0)
	{
		return new ḅ(A_0.ᜁ(), MathUtil.ᜂ(A_0.ᜃ() * this.ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override ColorEffectBase Clone()
	{
		return new ScaleFilter();
	}
}
