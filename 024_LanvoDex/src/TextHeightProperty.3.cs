/*
 * A CSS property that holds a TextHeight value, built either from a term and a term list or from a
 * value directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


internal class TextHeightProperty : CssProperty2<TextHeight>
{
    internal TextHeightProperty( CssTerm A_0, IList<CssTerm> A_1 ) : base(PropertyType.TextHeight, A_0, A_1)
    {
    }


    internal TextHeightProperty(TextHeight A_0) : base(PropertyType.TextHeight, A_0)
    {

    }


    private TextHeightProperty()
    {
    }


    /// <summary>
    /// Returns a blank object made by the private parameterless constructor.
    /// </summary>
    protected override CssProperty3<CssValue2<TextHeight>> CreateInstance()
    {
        return new TextHeightProperty();
    }


    /// <summary>
    /// Each read creates a new instance, so callers never share one Auto object.
    /// </summary>
    public static TextHeightProperty Auto
    {
        get
        {
            return new TextHeightProperty(TextHeight.Auto);
        }
    }
}
