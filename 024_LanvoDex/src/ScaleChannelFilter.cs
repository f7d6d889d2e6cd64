/*
 * Passes color.ᜁ() times ᜂ().ᜀ(), run through sprử.ᜂ, to the ArgbColor constructor together with
 * the original color.
 */
using System.Security;

internal class ScaleChannelFilter : spr⃙
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(sprử.ᜂ(color.ᜁ() * ᜂ().ᜀ()), color);
	}

	protected override spr⃙ Clone()
	{
		return new ScaleChannelFilter();
	}
}
