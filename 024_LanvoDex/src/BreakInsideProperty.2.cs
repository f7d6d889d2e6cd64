/*
 * Represents the CSS break-inside property as a Break enum value, passing either parsed
 * declaration terms or a ready Break value to the shared enum-property base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// http://www.w3.org/TR/css3-page/#break-inside
/// </summary>
internal class BreakInsideProperty : CssEnumPropertyBase<Break>
{
    internal BreakInsideProperty(CssTerm propertyDeclaration, IList<CssTerm> valueTerms)
        :
            base(PropertyType.BreakInside, propertyDeclaration, valueTerms)
    {
    }

    internal BreakInsideProperty(Break breakValue)
        :
            base(PropertyType.BreakInside, breakValue)
    {
    }

    private BreakInsideProperty()
    {
    }

    /// <summary>
    /// Lets base-class code get a blank object of this concrete type through the private
    /// constructor.
    /// </summary>
    protected override CssProperty<CssValue<Break>> CreateInstance()
    {
        return new BreakInsideProperty();
    }

    /// <summary>
    /// Builds a new instance on every read, not a shared one.
    /// </summary>
    public static BreakInsideProperty Auto
    {
        get
        {
            return new BreakInsideProperty(Break.Auto);
        }
    }
}
