using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BorderBottomStyleProperty : CssPropertyBase<BorderStyle>
{
    internal BorderBottomStyleProperty(CssTerm term, IList<CssTerm> terms) :
        base(PropertyType.BorderBottomStyle, term, terms)
    {
    }

    /// <summary>
    /// Private and called only by CreateInstance, so outside code must pass terms or a style.
    /// </summary>
    BorderBottomStyleProperty()
    {
    }

    internal BorderBottomStyleProperty(BorderStyle value) :
        base(PropertyType.BorderBottomStyle, value)
    {
    }

    protected override PropertyBase<CssPropertyValue<BorderStyle>> CreateInstance()
    {
        return new BorderBottomStyleProperty();
    }

    public static BorderBottomStyleProperty CreateDefault()
    {
        // The default style is none.
        return new BorderBottomStyleProperty(BorderStyle.None);
    }
}
