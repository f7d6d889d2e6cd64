/*
 * Represents the Height CSS property around a HeightValue, built either from parsed terms or from
 * a ready value; CreateDefault returns a new property around HeightValue.lrk() on every read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : CssPropertyGeneric<HeightValue>
{
    internal HeightProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.Height, valueToken, unknownTokens) { }
    internal HeightProperty(HeightValue v) :
        base(PropertyType.Height, v) { }
    private HeightProperty() { }

    override protected CssPropertyGeneric<HeightValue> CreateInstance()
    {
        return new HeightProperty();
    }

    static public HeightProperty CreateDefault
    {
        get
        {
            return new HeightProperty(HeightValue.lrk());
        }
    }
}
