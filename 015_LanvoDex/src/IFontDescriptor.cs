/*
 * Font description contract exposing a family name, a list of FontDescriptor2 variants, a CSS font
 * style and a FontWeightValue weight.
 */
using System.Collections.Generic;

internal interface IFontDescriptor
{
    [System.Runtime.CompilerServices.SpecialName]
    string FamilyName();

    [System.Runtime.CompilerServices.SpecialName]
    IList<FontDescriptor2> Variants();

    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Css.Model.FontStyle Style();

    [System.Runtime.CompilerServices.SpecialName]
    FontWeightValue Weight();
}
