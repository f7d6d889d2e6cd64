/*
 * Turns the first value token of font-size into a FontSizeValue holding an absolute keyword, a
 * relative keyword or a length. The token type picks which of three parsers is tried, and the
 * result keeps the source token beside the parsed value. CreateDefault wraps the initial
 * FontSizeValue. FontParser also builds instances of this class, from single tokens and from
 * system fonts.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Handle the font-size properties.
/// </summary>
/// <remarks>
/// http://www.w3.org/TR/CSS2/fonts.html#propdef-font-size
/// </remarks>
internal class FontSizeParser
    : CssProperty<FontSizeValue>
{
    #region Construct

    internal FontSizeParser(CssValue2 token, IList<CssValue2> value)
        : base(PropertyType.FontSize, token, value)
    {
    }

    internal FontSizeParser(FontSizeValue value)
        : base(PropertyType.FontSize, value)
    {
    }

    private FontSizeParser()
    {
    }

    #endregion

    internal override FontSizeValue ParseValues(IList<CssValue2> value)
    {
        // Only value[0] is read and extra tokens are ignored; an empty list throws with the
        // property token, since there is no value token to point at.
        if (value.Count == 0)
        {
            throw new CssParseException(GetToken());
        }

        var v = value[0];
        var type = v.GetTokenType();
        // For example, a large token goes to the AbsoluteFontSize enum, larger goes to
        // RelativeFontSize, and 12px, which has no keyword type, falls through to the length
        // parser.
        switch (type)
        {
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                {
                    AbsoluteFontSize absoluteFontSizeValue;
                    if (new EnumParser<AbsoluteFontSize>().TryParse(v, out absoluteFontSizeValue))
                    {
                        return new FontSizeValue(v, absoluteFontSizeValue);
                    }

                    break;
                }

            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                {
                    RelativeFontSize relativeFontSizeValue;
                    if (new EnumParser<RelativeFontSize>().TryParse(v, out relativeFontSizeValue))
                    {
                        return new FontSizeValue(v, relativeFontSizeValue);
                    }

                    break;
                }

            default:
                {
                    CssLength lengthValue;
                    if (new LengthValueParser().TryParse(v, out lengthValue))
                    {
                        return new FontSizeValue(v, lengthValue);
                    }

                    break;
                }
        }

        // Reached when the chosen parser rejects the token, such as a keyword type the enum cannot
        // map or text that is not a length; the error points at that token.
        throw new CssParseException(v);
    }

    protected override CssProperty<FontSizeValue> CreateParser()
    {
        return new FontSizeParser();
    }

    #region Default

    /// <summary>
    /// Creates a parser holding the initial value of <see cref="FontSizeValue"/>.
    /// </summary>
    public static FontSizeParser CreateDefault()
    {
        return new FontSizeParser(FontSizeValue.CreateInitial());
    }

    #endregion
}
