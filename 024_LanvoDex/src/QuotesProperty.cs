/*
 * Parses the quotes property into an ordered list of opening and closing quote pairs. Each term
 * must be a Quotes token; its text is tokenized again into two strings, and their delimiters are
 * stripped to form one pair.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// property:quotes
/// </summary>
internal class QuotesProperty : TypedProperty<QuotesValue>
{
	/// <summary>
	/// constructor
	/// </summary>
	internal QuotesProperty(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.Quotes, property, terms)
	{ }
    /// <summary>
    /// constructor
    /// </summary>
    internal QuotesProperty(QuotesValue groupValues)
        : base(PropertyType.Quotes, groupValues)
    { }
	/// <summary>
	/// construct new instance
	/// </summary>
	private QuotesProperty()
		: base()
	{ }
	/// <summary>
	/// parse value
	/// </summary>
	internal override QuotesValue Header(IList<TokenReader> terms)
	{
		// An empty term list is rejected before any pairs are built.
		if (terms.Count == 0)
		{
			throw new CssParseException(this.GetProperty());
		}
		var quotes = new List<QuotesValue.QuotesPair>();
		foreach (var term in terms)
        {
            // Every term must be a Quotes token; the first term of any other type throws.
            switch (term.GetTokenType())
            {
                case TokenType.Quotes:
                    // The term text is split into string tokens; the first two are used as the
                    // opening and closing marks.
                    var valuesEnumerator = CssTokenPatterns.CreateString(term.GetText());
                    valuesEnumerator.MoveNext();
                    // Substring(1, Length - 2) drops the first and last character, the string
                    // delimiters; a token text of three characters leaves only its middle
                    // character.
                    var start = valuesEnumerator.GetCurrent().GetText().Substring(1, valuesEnumerator.GetCurrent().GetText().Length - 2);
                    valuesEnumerator.MoveNext();
                    var end = valuesEnumerator.GetCurrent().GetText().Substring(1, valuesEnumerator.GetCurrent().GetText().Length - 2);
                    quotes.Add(new QuotesValue.QuotesPair(start, end));
                    break;

                default:
                    throw new CssParseException(term);
            }
        }
        // The value keeps the original terms along with the pairs, in source order.
        return new QuotesValue(terms, quotes);
	}
	/// <summary>
	/// create instance
	/// </summary>
	/// <returns>new instance</returns>
	protected override TypedProperty<QuotesValue> CreateEmpty()
	{
		return new QuotesProperty();
	}
	/// <summary>
	/// default value
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
    public static QuotesProperty CreateDefault()
	{
		return new QuotesProperty(QuotesValue.CreateDefault());
	}
}
