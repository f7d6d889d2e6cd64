/*
 * Holds the font-size-adjust value as a CssValue4 wrapping the token from
 * CssExpressionParser.GetToken. No further check is done on it here. The initial value is
 * CssValue4.CreateNone(). CreateEmpty returns a bare instance through the private constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

#pragma warning disable 108

internal class FontSizeAdjustProperty : CssPropertyBase2<CssValue4>
{
    #region Constructors

    internal FontSizeAdjustProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.FontSizeAdjust, textSnapshot, valueTokens)
    { }

    internal FontSizeAdjustProperty(CssValue4 value)
        : base(PropertyType.FontSizeAdjust, value)
    { }

    private FontSizeAdjustProperty()
    { }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The expression parser is built with the name token and the value tokens. Whatever GetToken
    /// yields is wrapped without type checks.
    /// </summary>
    internal override CssValue4 Parse(IList<CssToken> valueTokens)
    {
        CssExpressionParser tokenStream = new CssExpressionParser(GetNameToken(), valueTokens);
        return new CssValue4(tokenStream.GetToken());
    }

    protected override CssPropertyBase2<CssValue4> CreateEmpty()
    {
        return new FontSizeAdjustProperty();
    }

    #endregion

    #region Static Methods

    public static FontSizeAdjustProperty CreateInitial()
    {
        return new FontSizeAdjustProperty(CssValue4.CreateNone());
    }

    #endregion
}
