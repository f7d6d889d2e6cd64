/*
 * Turns a CSS font-size declaration into a CssValue by looking only at the first value token and
 * choosing a parser by its token type. Absolute size keywords go to an AbsoluteFontSize resolver,
 * larger and smaller go to a RelativeFontSize resolver, and every other token is tried as a
 * length. Any rejection throws CssSyntaxException. Factory methods supply a bare default instance
 * and an inherit instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : CssPropertyBase<CssValue>
{
    #region Constructors

    internal FontSizeProperty(CssToken2 propertyToken, IList<CssToken2> valueList)
        : base(PropertyType.FontSize, propertyToken, valueList)
    {
    }

    internal FontSizeProperty(CssValue value)
        : base(PropertyType.FontSize, value)
    {
    }

    private FontSizeProperty()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// <para>Parse font-size according to http://www.w3.org/TR/CSS2/fonts.html#font-size-props.</para>
    /// <para>'font-size'</para>
    /// <para>Value:    <![CDATA[ <absolute-size> | <relative-size> | <length> | <percentage> | inherit]]></para>
    /// <para>Initial:  medium</para>
    /// <para>Applies to:   all elements</para>
    /// <para>Inherited:    yes, the computed value is inherited</para>
    /// <para>Percentages:  refer to parent element's font size</para>
    /// <para>Media:    visual</para>
    /// <para>Computed value:   absolute length; 'font-size' computed - value</para>
    /// </summary>
    internal override CssValue ParseValue(IList<CssToken2> valueList)
    {
        // An empty list has no value token to point at, so the error is reported against the
        // property token.
        if (valueList.Count == 0) throw new CssSyntaxException(GetPropertyToken());
        // Any tokens after the first are never read.
        CssToken2 value = valueList[0];
        TokenType tt = value.GetTokenType();
        switch (tt)
        {
            // Absolute size keywords are matched here. If the resolver cannot map the token, it
            // throws rather than falling through to the length parser.
            case TokenType.KeywordMedium:
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                {
                    AbsoluteFontSize absoluteSize;
                    if (new StructResolver<AbsoluteFontSize>().TryParse(value, out absoluteSize))
                        return new CssValue(value, absoluteSize);
                    throw new CssSyntaxException(value);
                }
            // Relative keywords resolve to RelativeFontSize, a separate struct kept apart from
            // absolute sizes.
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                {
                    RelativeFontSize relativeSize;
                    if (new StructResolver<RelativeFontSize>().TryParse(value, out relativeSize))
                        return new CssValue(value, relativeSize);
                    throw new CssSyntaxException(value);
                }
            // Every other token type, such as a dimension token, is handed to NumberValueParser. A
            // token it rejects is reported as a syntax error on that token.
            default:
                CssLength3 length;
                if (new NumberValueParser().TryParse(value, out length))
                    return new CssValue(value, length);
                throw new CssSyntaxException(value);
        }
    }

    protected override CssPropertyBase<CssValue> CreateDefault()
    {
        // Uses the parameterless constructor, which passes no property type or value to the base.
        return new FontSizeProperty();
    }

    public static FontSizeProperty CreateInherit()
    {
        // Builds the inherit value without needing any tokens.
        return new FontSizeProperty(CssValue.CreateInherit());
    }

    #endregion
}
