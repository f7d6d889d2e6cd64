/*
 * Builds a format from an existing extended format, storing a font obtained once during
 * construction and returning that stored font from the overridden accessor.
 */
using MellaRio.Core;

internal class CachedFontElement : ExtendedFormat2
{
	public CachedFontElement(ExtendedFormat2 A_0)
		: base((ApplicationHost)A_0.AppImplementation, A_0.Parent)
	{
		A_0.CopyFrom(this);
		cachedFont = base.AppImplementation.a(A_0.a());
		FontIndex(-1);
		InitializeColorObjects();
		CopyPatternColors(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override IFont a()
	{
		// Returns the value stored at construction, so later calls never call AppImplementation
		// again.
		return cachedFont;
	}
}
