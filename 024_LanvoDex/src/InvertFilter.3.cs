/*
 * Keeps the first component of the color and replaces the other three with 255 minus their value.
 */
using System.Resources;
internal class InvertFilter : PixelTransform
{
	public override Color Invert(Color A_0)
	{
		return new Color(A_0.ᜁ(), 255 - A_0.ᜃ(), 255 - A_0.ᜆ(), 255 - A_0.ᜄ());
	}

	public override EffectBase Clone()
	{
		return new InvertFilter();
	}
}
