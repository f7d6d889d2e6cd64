/*
 * Declares padding-bottom with a CssValue4 payload. Only CreateEmpty is overridden, so token
 * parsing is left to CssPropertyBase2. The initial value is zero with the Number unit on an empty
 * token, and CreateEmpty returns a bare instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 108

internal class PaddingBottomProperty : CssPropertyBase2<CssValue4>
{
    #region Constructors

    internal PaddingBottomProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.PaddingBottom, textSnapshot, valueTokens)
    { }

    internal PaddingBottomProperty(CssValue4 value)
        : base(PropertyType.PaddingBottom, value)
    { }

    private PaddingBottomProperty()
    { }

    #endregion

    #region Protected Methods

    protected override CssPropertyBase2<CssValue4> CreateEmpty()
    {
        return new PaddingBottomProperty();
    }

    #endregion

    #region Static Methods

    public static PaddingBottomProperty CreateInitial()
    {
        return new PaddingBottomProperty(new CssValue4(CssToken.GetEmpty(), new CssLength(0f, CssUnitType.Number)));
    }

    #endregion
}
