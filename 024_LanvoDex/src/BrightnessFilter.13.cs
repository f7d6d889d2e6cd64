/*
 * Apply copies a sample but shifts its second channel by 255 times a factor, leaving the other
 * three channels unchanged; Clone returns a fresh BrightnessFilter.
 */
using System.Runtime.CompilerServices;
internal class BrightnessFilter : ImageFilter
{
	public override ColorSample Apply(ColorSample A_0)
	{
		return new ColorSample(A_0.ᜁ(), A_0.ᜃ() + sprẌ.ᜂ(255d * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override ImageFilter Clone()
	{
		return new BrightnessFilter();
	}
}
