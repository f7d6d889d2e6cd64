/*
 * Parses quotes into a QuotesValue that keeps the original tokens together with one start/end
 * QuotePair per token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class QuotesProperty : CssPropertyValue<QuotesValue>
{
    internal QuotesProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.Quotes, reader, tokens)
    {
    }

    internal QuotesProperty(QuotesValue quotes)
        : base (PropertyType.Quotes, quotes)
    {
    }

    QuotesProperty()
    {
    }

    internal override QuotesValue ParseValue(IList<Token> tokens)
    {
        IList<QuotesValue.QuotePair> values = null;

        // An empty declaration throws at the reader, because no pair could be built from it.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        values = new List<QuotesValue.QuotePair>();
        foreach (var t in tokens)
        {
            // Every token must be of kind Quotes, and the first token of another kind aborts the
            // whole parse.
            if (t.Kind != TokenType.Quotes)
            {
                throw new UnexpectedTokenException(t);
            }

            var parts = CssValues.CreateString(t.Value);

            // The first two parts of the token's value give the opening and closing strings.
            // Substring(1, Length - 2) drops each part's first and last character, so a part "'<'"
            // yields <.
            parts.MoveNext();
            var start = parts.Current.Value.Substring(1, parts.Current.Value.Length - 2);

            parts.MoveNext();
            var end = parts.Current.Value.Substring(1, parts.Current.Value.Length - 2);

            values.Add(new QuotesValue.QuotePair(start, end));
        }

        return new QuotesValue(tokens, values);
    }

    protected override CssPropertyValue<QuotesValue> CreateInstance()
    {
        return new QuotesProperty();
    }

    public static QuotesProperty DefaultQuotes
    {
        get
        {
            return new QuotesProperty(QuotesValue.Normal);
        }
    }
}
