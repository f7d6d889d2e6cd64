/*
 * Defines the margin-right property on top of PropertyBase. It can be built from tokens or from a
 * ready MarginValue. Initial() supplies the default from MarginValue.nqg(), and CreateEmpty lets
 * the base make blank instances through the private constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginRightProperty : PropertyBase<MarginValue>
{
    #region ctors

    internal MarginRightProperty(CssToken unparsed, IList<CssToken> tokens)
        : base(PropertyType.MarginRight, unparsed, tokens)
    {
    }

    internal MarginRightProperty(MarginValue value)
        : base(PropertyType.MarginRight, value)
    {
    }

    private MarginRightProperty()
    {
    }

    #endregion

    protected override PropertyBase<MarginValue> CreateEmpty()
    {
        return new MarginRightProperty();
    }

    #region static

    public static MarginRightProperty Initial()
    {
        return new MarginRightProperty(MarginValue.nqg());
    }

    #endregion

}
