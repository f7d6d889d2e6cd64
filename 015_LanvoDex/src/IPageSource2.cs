/*
 * Exposes an array of palettes and the current text style.
 */
using System.Runtime.CompilerServices;

internal interface IPageSource2
{
	[SpecialName]
	Palette[] Palettes();

	[SpecialName]
	ITextStyle Current();
}
