/*
 * Represents the TextSpaceCollapse CSS property as a CssProperty over the TextSpaceCollapse
 * enumeration, built from parsed terms or directly from one value; CreateCollapsed returns a fresh
 * property holding Collapse on each read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextSpaceCollapseProperty : CssProperty<TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(CssTerm valueToken, IList<CssTerm> unknownTokens) :
        base(PropertyType.TextSpaceCollapse, valueToken, unknownTokens) { }
    internal TextSpaceCollapseProperty(TextSpaceCollapse v) :
        base(PropertyType.TextSpaceCollapse, v) { }
    /// <summary>
    /// Used only by CreateInstance, which gives the generic base a blank object of this exact type.
    /// </summary>
    private TextSpaceCollapseProperty() { }

    protected override CssPropertyGeneric<CssValue<TextSpaceCollapse>> CreateInstance()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <value>The <see cref="TextSpaceCollapseProperty"/> object that's corresponding to the 'collapse' value of the property.</value>
    static public TextSpaceCollapseProperty CreateCollapsed
    {
        get
        {
            return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
        }
    }
}
