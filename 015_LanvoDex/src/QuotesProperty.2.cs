using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Parses the quotes property into pairs of opening and closing strings, one pair per value token,
/// and keeps the original tokens beside the pairs.
/// </summary>
internal class QuotesProperty : PropertyBase<QuotesValue>
{
	internal QuotesProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.Quotes, token, values)
	{
	}

	internal QuotesProperty(QuotesValue value)
		: base(PropertyType.Quotes, value)
	{
	}

	private QuotesProperty()
	{
	}

	internal override QuotesValue ParseValue(IList<CssToken> values)
	{
		// An empty value list fails on the owning declaration token.
		if (values.Count == 0)
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}
		IList<QuotesValue.QuotePair> list = new List<QuotesValue.QuotePair>();
		foreach (CssToken current in values)
		{
			// Every token must be of type Quotes; the first token that is not stops parsing.
			if (current.Type() != TokenType.Quotes)
			{
				throw new CssUnexpectedTokenException(current);
			}
			// The token's text is tokenized again, and its first two tokens become the opening and
			// closing strings.
			CssTokenizer tokenizer = FontFamilyParser.Tokenize(current.Value());
			tokenizer.MoveNext();
			// The first and last characters are dropped, so a three-character value keeps only its
			// middle character; a value shorter than two characters makes Substring throw.
			string open = tokenizer.GetCurrent().Value().Substring(1, tokenizer.GetCurrent()
				.Value().Length - 2);
			tokenizer.MoveNext();
			string close = tokenizer.GetCurrent().Value().Substring(1, tokenizer.GetCurrent()
				.Value().Length - 2);
			list.Add(new QuotesValue.QuotePair(open, close));
		}
		return new QuotesValue(values, list);
	}

	protected override PropertyBase<QuotesValue> CreateInstance()
	{
		return new QuotesProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static QuotesProperty InitialValue()
	{
		return new QuotesProperty(QuotesValue.Default());
	}
}
