/*
 * Represents the OverflowWrap CSS property as a CssProperty over the OverflowWrap enumeration,
 * built from parsed terms or from a single enumeration value; CreateInstance supplies a blank
 * object of this type to the generic base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowWrapProperty : CssProperty<OverflowWrap>
{
    internal OverflowWrapProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.OverflowWrap, valueToken, unknownTokens) { }
    internal OverflowWrapProperty(OverflowWrap v) :
        base(PropertyType.OverflowWrap, v) { }
    private OverflowWrapProperty() { }

    override protected CssPropertyGeneric<CssValue<OverflowWrap>> CreateInstance()
    {
        return new OverflowWrapProperty();
    }

    /// <value>The <see cref="OverflowWrapProperty"/> object that's corresponding to the 'normal' value of the property.</value>
    static public OverflowWrapProperty CreateNormal
    {
        get
        {
            // A new object is built on every read.
            return new OverflowWrapProperty(OverflowWrap.Normal);
        }
    }
}
