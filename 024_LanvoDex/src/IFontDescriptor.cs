/*
 * Describes a font by its family name, a list of element options, a CSS font style and weight
 * information.
 */
using System.Collections.Generic;

internal interface IFontDescriptor
{
	[System.Runtime.CompilerServices.SpecialName]
	string GetFamilyName();

	[System.Runtime.CompilerServices.SpecialName]
	IList<ElementOptions> GetOptions();

	[System.Runtime.CompilerServices.SpecialName]
	LanvoDex.General.Paper.Css.Model.FontStyle GetStyle();

	[System.Runtime.CompilerServices.SpecialName]
	spr8064 GetWeightInfo();
}
