/*
 * Keeps the first channel and replaces each of the other three with 255 minus its value; ᜃ returns
 * a fresh InvertFilter.
 */
using System.Runtime.CompilerServices;
internal class InvertFilter : cg
{
	public override ColorSample ᜀ(ColorSample A_0)
	{
		return new ColorSample(A_0.ᜁ(), 255 - A_0.ᜃ(), 255 - A_0.ᜆ(), 255 - A_0.ᜄ());
	}

	public override spr᭑ ᜃ()
	{
		return new InvertFilter();
	}
}
