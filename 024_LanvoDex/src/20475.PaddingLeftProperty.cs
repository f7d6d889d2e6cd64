/*
 * Declares padding-left with a CssValue4 payload. Only CreateEmpty is overridden, so token parsing
 * is left to CssPropertyBase2. The initial value is zero with the Number unit on an empty token,
 * and CreateEmpty returns a bare instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 108

internal class PaddingLeftProperty : CssPropertyBase2<CssValue4>
{
    #region Constructors

    internal PaddingLeftProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.PaddingLeft, textSnapshot, valueTokens)
    { }

    internal PaddingLeftProperty(CssValue4 value)
        : base(PropertyType.PaddingLeft, value)
    { }

    private PaddingLeftProperty()
    { }

    #endregion

    #region Protected Methods

    protected override CssPropertyBase2<CssValue4> CreateEmpty()
    {
        return new PaddingLeftProperty();
    }

    #endregion

    #region Static Methods

    public static PaddingLeftProperty CreateInitial()
    {
        return new PaddingLeftProperty(new CssValue4(CssToken.GetEmpty(), new CssLength(0f, CssUnitType.Number)));
    }

    #endregion
}
