/// <summary>
/// Sorts one or two tokens into a horizontal and a vertical position and writes them back as a
/// pair. Assign sends left/right to the first slot and top/bottom to the second. Any other token
/// fills the first slot if it is empty, otherwise the second. After sorting, an empty slot gets a
/// default position, so both accessors return non-null values.
/// </summary>
internal class SidePair : ValueBase 
{
    private PositionValue first;

    private PositionValue second;

    /// <summary>
    /// The base takes tokens[0], so an empty list fails at that index before the count check; three
    /// or more tokens raise a parse exception at the third.
    /// </summary>
    internal SidePair(System.Collections.Generic.IList<TokenReader> tokens)
        : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            Assign(tokens[0]);
        }
        else if (tokens.Count == 2)
        {
            // Order matters: for [top, 20%], top fills second, then 20% fills first because first
            // is still empty; for [left, right], right overwrites left and second falls back to
            // the default.
            Assign(tokens[0]);
            Assign(tokens[1]);
        }
        else
        {
            throw new CssParseException(tokens[2]);
        }

        if (first == null)
        {
            first = PositionValue.CreateDefault();
        }

        if (second == null)
        {
            second = PositionValue.CreateDefault();
        }
    }

    private static bool IsHorizontal(TokenReader token)
    {
        return token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft
            || token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight;
    }

    private static bool IsVertical(TokenReader token)
    {
        return token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop
            || token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom;
    }

    private void Assign(TokenReader token)
    {
        if (IsHorizontal(token))
        {
            first = new PositionValue(token);
            return;
        }

        if (IsVertical(token))
        {
            second = new PositionValue(token);
            return;
        }

        // A plain token such as 10px after left goes to second and overwrites any value already
        // there.
        if (first != null)
        {
            second = new PositionValue(token);
        }
        else
        {
            first = new PositionValue(token);
        }
    }

    private SidePair(PositionValue firstValue, PositionValue secondValue)
        : base(TokenReader.CreateEmpty())
    {
        first = firstValue;
        second = secondValue;
    }

    protected override string ToCssString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Both positions are passed to a format string from DecodeString, first value then second.
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9), (object)FirstValue(), (object)SecondValue());
        return builder.ToString();
    }

    public PositionValue FirstValue()
    {
        return first;
    }

    public PositionValue SecondValue()
    {
        return second;
    }

    public static SidePair CreateDefault()
    {
        return new SidePair(PositionValue.CreateDefault(), PositionValue.CreateDefault());
    }
}
