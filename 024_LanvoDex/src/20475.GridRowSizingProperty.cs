/*
 * Holds grid-row-sizing as a CssValue4 wrapping the token from CssExpressionParser.GetToken, with
 * no type check on it. The initial value is GridSizingValue.CreateDefault() on an empty token. The
 * value-taking constructor is private, so outside code can only create an instance from tokens or
 * through CreateInitial.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 108

internal class GridRowSizingProperty : CssPropertyBase2<CssValue4>
{
    #region Constructors

    internal GridRowSizingProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.GridRowSizing, textSnapshot, valueTokens)
    { }

    private GridRowSizingProperty(CssValue4 value)
        : base(PropertyType.GridRowSizing, value)
    { }

    private GridRowSizingProperty()
    { }

    #endregion

    #region Protected Methods

    internal override CssValue4 Parse(IList<CssToken> valueTokens)
    {
        CssExpressionParser tokenStream = new CssExpressionParser(GetNameToken(), valueTokens);
        return new CssValue4(tokenStream.GetToken());
    }

    protected override CssPropertyBase2<CssValue4> CreateEmpty()
    {
        return new GridRowSizingProperty();
    }

    #endregion

    #region Static Methods

    internal static GridRowSizingProperty CreateInitial()
    {
        // An empty token is used because the default value has no source text.
        return new GridRowSizingProperty(new CssValue4(CssToken.GetEmpty(), GridSizingValue.CreateDefault()));
    }

    #endregion
}
