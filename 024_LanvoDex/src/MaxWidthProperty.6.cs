/*
 * Represents the MaxWidth CSS property around a MaxWidthValue, created from parsed terms or a
 * ready value; CreateDefault builds a new property around MaxWidthValue.yrh() each time it is
 * read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : CssPropertyGeneric<MaxWidthValue>
{
    internal MaxWidthProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.MaxWidth, valueToken, unknownTokens) { }
    internal MaxWidthProperty(MaxWidthValue length) :
        base(PropertyType.MaxWidth, length) { }
    private MaxWidthProperty() { }

    override protected CssPropertyGeneric<MaxWidthValue> CreateInstance()
    {
        return new MaxWidthProperty();
    }

    static public MaxWidthProperty CreateDefault
    {
        get
        {
            return new MaxWidthProperty(MaxWidthValue.yrh());
        }
    }
}
