/*
 * Read-only colour swatch exposing a source, foreground, background and pattern.
 */
using System.Runtime.CompilerServices;

internal interface IColorSwatch
{
	[SpecialName]
	ColorSource Source();

	[SpecialName]
	Color2 Foreground();

	[SpecialName]
	Color2 Background();

	[SpecialName]
	ColorPattern Pattern();
}
