/// <summary>
/// Describes a CSS-model font by name, with a list of FontFace entries, a CSS FontStyle and a
/// FontFamily2.
/// </summary>
internal interface IFontDescriptor
{
	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.Generic.IList<FontFace> Faces();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Css.Model.FontStyle Style();

	[System.Runtime.CompilerServices.SpecialName]
	FontFamily2 Family();
}
