/// <summary>
/// Parses and holds the marquee play count as a BookmarkLevelValue. The value is either a
/// non-negative integer or the infinite keyword. Instances come from tokens, from a ready value, or
/// from CreateInitial. ParseValue4 turns the token list into that value and throws
/// UrlParseException for anything else.
/// </summary>
internal class MarqueePlayCountProperty : TypedCssProperty<BookmarkLevelValue>
{
    internal MarqueePlayCountProperty(CssTokenReader token, System.Collections.Generic.IList<CssTokenReader> source)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, token, source)
    {
    }

    internal MarqueePlayCountProperty(BookmarkLevelValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueePlayCount, value)
    {
    }

    private MarqueePlayCountProperty()
    {
    }

    internal override BookmarkLevelValue ParseValue4(System.Collections.Generic.IList<CssTokenReader> tokens)
    {
        var reader = new TokenReader(jrp(), tokens);
        // The type of the token from reader.adwj() alone picks the branch below.
        var type = reader.adwj().zcw();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                var number = new NumberParser2(true).__n5feceb66ffc86f38d952786c(reader.adwj());
                // Integers below zero are rejected: 3 yields a count of 3, while -1 throws.
                if (number.kbx() < 0) throw new UrlParseException(reader.adwj());
                return new BookmarkLevelValue(reader.adwj(), number);

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                // The infinite keyword becomes a unitless positive infinity, which is greater than
                // every finite count.
                return new BookmarkLevelValue(reader.adwj(), new ComputedLength(float.PositiveInfinity, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));

            // Any other token type, such as a length or a different keyword, is an error.
            default: throw new UrlParseException(reader.adwj());
        }
    }

    protected override TypedCssProperty<BookmarkLevelValue> CreateEmptyProperty()
    {
        return new MarqueePlayCountProperty();
    }

    public static MarqueePlayCountProperty CreateInitial()
    {
        return new MarqueePlayCountProperty(BookmarkLevelValue.jtg());
    }
}
