/*
 * Parses font-size from the first token only. Absolute size keywords become an AbsoluteFontSize,
 * larger and smaller become a RelativeFontSize, and any other token is tried as a length. Each
 * result is a PropertyValue that keeps the keyword token as its source.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeProperty
    : PropertyBase<PropertyValue>
{
    #region Constructors and Destructor

    internal FontSizeProperty(ComponentValue resolveAt, IList<ComponentValue> tokens)
        : base(PropertyType.FontSize, resolveAt, tokens)
    {
    }

    internal FontSizeProperty(PropertyValue result)
        : base(PropertyType.FontSize, result)
    {
    }

    private FontSizeProperty()
        : base()
    {
    }

    #endregion // Constructors and Destructor

    #region Instance methods

    internal override PropertyValue ParseValue(IList<ComponentValue> tokens)
    {
        // An empty list throws at ResolveAt because there is no token to read; tokens after the
        // first are ignored.
        if (tokens.Count == 0)
            throw new CssParseException(this.ResolveAt);

        ComponentValue keyword = tokens[0];
        TokenType tt = keyword.TokenType;

        switch (tt)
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
                    AbsoluteFontSize absFontSize;
                    // If the token type matches but EnumReader cannot map it, control breaks out
                    // to the throw below rather than trying a length.
                    if (new EnumReader<AbsoluteFontSize>().TryParse(keyword, out absFontSize))
                    {
                        return new PropertyValue(
                            keyword,
                            absFontSize
                        );
                    }
                }
                break;
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                {
                    RelativeFontSize relFontSize;
                    // A KeywordLarger or KeywordSmaller token is read by EnumReader into a
                    // RelativeFontSize; a failed mapping also ends at the throw.
                    if (new EnumReader<RelativeFontSize>().TryParse(keyword, out relFontSize))
                    {
                        return new PropertyValue(
                            keyword,
                            relFontSize
                        );
                    }
                }
                break;
            default:
                {
                    CssLength length;
                    // Every token type not listed above is handed to LengthParser, and a failure
                    // throws at that token.
                    if (new LengthParser().TryParse(keyword, out length))
                    {
                        return new PropertyValue(
                            keyword,
                            length
                        );
                    }
                }
                break;
        }

        throw new CssParseException(keyword);
    }

    #endregion // Instance methods

    #region Class methods

    protected override PropertyBase<PropertyValue> CreateEmpty()
    {
        return new FontSizeProperty();
    }

    public static FontSizeProperty CreateDefault()
    {
        // The default carries PropertyValue.EMPTY instead of a parsed keyword or length.
        return new FontSizeProperty(PropertyValue.EMPTY);
    }

    #endregion // Class methods
}
