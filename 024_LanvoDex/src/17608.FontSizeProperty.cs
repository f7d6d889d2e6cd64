/*
 * Turns a font-size value into a CssFontSize by looking only at the first value token. The token's
 * type picks one of three parsers: absolute keyword, relative keyword, or length. Any token that
 * its parser rejects raises CssParseException2. The class also supplies the medium initial value
 * and a bare instance for the base class's CreateEmpty contract.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#pragma warning disable 108

internal class FontSizeProperty : CssPropertyBase2<CssFontSize>
{
    #region Constructors

    internal FontSizeProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.FontSize, textSnapshot, valueTokens)
    { }

    internal FontSizeProperty(CssFontSize value)
        : base(PropertyType.FontSize, value)
    { }

    /// <summary>
    /// Parameterless and private, so it can be reached only through CreateEmpty.
    /// </summary>
    private FontSizeProperty()
    { }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Reads only valueTokens[0], so any later tokens are ignored rather than rejected. An empty
    /// list has no token to blame, so the error points at the property name instead.
    /// </summary>
    internal override CssFontSize Parse(IList<CssToken> valueTokens)
    {
        if (valueTokens.Count > 0)
        {
            CssToken token = valueTokens[0]; TokenType tokenType = token.GetTokenType();

            switch (tokenType)
            {
                // All eight absolute-size keywords share one path. ValueParser<AbsoluteFontSize>
                // maps the token to the enum, and a keyword the enum parser refuses still throws
                // with that token.
                case TokenType.KeywordXSmall:
                case TokenType.KeywordSmall:
                case TokenType.KeywordXXSmall:
                case TokenType.KeywordMedium:
                case TokenType.KeywordLarge:
                case TokenType.KeywordXLarge:
                case TokenType.KeywordXXLarge:
                case TokenType.KeywordXXXLarge:
                    AbsoluteFontSize absoluteFont;

                    if (new ValueParser<AbsoluteFontSize>().TryParse(token, out absoluteFont))
                    {
                        return new CssFontSize(token, absoluteFont);
                    }
                    else
                    {
                        throw new CssParseException2(token);
                    }

                // Larger and smaller are relative sizes and go to a separate enum,
                // RelativeFontSize.
                case TokenType.KeywordLarger:
                case TokenType.KeywordSmaller:
                    RelativeFontSize relativeFont;

                    if (new ValueParser<RelativeFontSize>().TryParse(token, out relativeFont))
                    {
                        return new CssFontSize(token, relativeFont);
                    }
                    else
                    {
                        throw new CssParseException2(token);
                    }

                // Every other token type, such as numbers and dimensions, must pass
                // CssLengthParser. There is no fallback beyond that.
                default:
                    CssLength length;

                    if (new CssLengthParser().TryParse(token, out length))
                    {
                        return new CssFontSize(token, length);
                    }
                    else
                    {
                        throw new CssParseException2(token);
                    }
            }
        }
        else
        {
            throw new CssParseException2(GetNameToken());
        }
    }

    protected override CssPropertyBase2<CssFontSize> CreateEmpty()
    {
        return new FontSizeProperty();
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// The initial value is the medium keyword.
    /// </summary>
    public static FontSizeProperty CreateInitial()
    {
        return new FontSizeProperty(CssFontSize.CreateMedium());
    }

    #endregion
}
