/*
 * Holds a pair of text-emphasis positions. Both tokens are parsed into enum values, or the pair is
 * given directly or taken from the default, and it is written back as the two enum strings joined
 * by a space.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPair : CssValue
{
    private TextEmphasisPosition first;
    private TextEmphasisPosition second;

    internal TextEmphasisPair(CssToken first, CssToken second) : base(first)
    {
        // One converter parses both tokens.
        Converter<TextEmphasisPosition> enumParser = Converters.Create<TextEmphasisPosition>();
        if (!enumParser.TryParse(first, out this.first))
        {
            // The exception carries the token that failed, so the first token is reported when it
            // is the bad one.
            throw new CssParseException(first);
        }

        if (!enumParser.TryParse(second, out this.second))
        {
            // The second token is only checked once the first has parsed.
            throw new CssParseException(second);
        }
    }

    internal TextEmphasisPair(TextEmphasisPosition first, TextEmphasisPosition second) : base(CssToken.EmptyParser())
    {
        this.first = first;
        this.second = second;
    }

    protected override string BuildText()
    {
        Converter<TextEmphasisPosition> enumParser = Converters.Create<TextEmphasisPosition>();
        // For the default pair, this writes the enum strings of Above and Right with one space
        // between them.
        return string.Format("{0} {1}", enumParser.GetEnumString(first), enumParser.GetEnumString(second));
    }

    public static TextEmphasisPair CreateDefault
    {
        get
        {
            // Each read returns a new instance.
            return new TextEmphasisPair(TextEmphasisPosition.Above, TextEmphasisPosition.Right);
        }
    }

    public TextEmphasisPosition First
    {
        get
        {
            return first;
        }
    }

    public TextEmphasisPosition Second
    {
        get
        {
            return second;
        }
    }
}
