/*
 * Defines margin-left with a CssMarginValue; it has no Create override, so token parsing follows
 * the CssProperty base, and the default is CssMarginValue.Zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginLeftProperty : CssProperty<CssMarginValue>
{
    #region Ctor

    internal MarginLeftProperty(CssTerm token, IList<CssTerm> tokens)
        : base(PropertyType.MarginLeft, token, tokens)
    {
    }

    internal MarginLeftProperty(CssMarginValue value)
        : base(PropertyType.MarginLeft, value)
    {
    }

    MarginLeftProperty()
    {
    }

    #endregion

    #region Overrides

    protected override CssProperty<CssMarginValue> CreateEmpty()
    {
        return new MarginLeftProperty();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Builds a new property on each read, so callers never share one default instance.
    /// </summary>
    public static MarginLeftProperty DefaultValue
    {
        get
        {
            return new MarginLeftProperty(CssMarginValue.Zero);
        }
    }

    #endregion
}
