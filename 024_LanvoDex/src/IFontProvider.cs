/// <summary>
/// Supplies a CssRule2 through get_BookmarksAndReferences.
/// </summary>
internal interface IFontProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	CssRule2 get_BookmarksAndReferences();
}
