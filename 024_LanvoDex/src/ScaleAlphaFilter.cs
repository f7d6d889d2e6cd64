/*
 * Builds a copy of the input color whose last component is color.ᜄ() times ᜂ().ᜀ(), passed through
 * sprử.ᜂ.
 */
using System.Security;

internal class ScaleAlphaFilter : spr⃙
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.ᜁ(), color.ᜃ(), color.ᜆ(), sprử.ᜂ(color.ᜄ() * ᜂ().ᜀ()));
	}

	protected override spr⃙ Clone()
	{
		return new ScaleAlphaFilter();
	}
}
