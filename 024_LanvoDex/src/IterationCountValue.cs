/*
 * Parses animation-iteration-count: either a non-negative integer or the keyword "infinite". Both
 * forms are stored as an OrderValue.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines the the number of times an animation cycle should be played before stopping. 
/// </summary>
internal class IterationCountValue : PropertyBase<OrderValue>
{
	internal IterationCountValue(CssToken token, IList<CssToken> tokens)
		: base(PropertyType.AnimationIterationCount, token, tokens)
	{ }

	internal IterationCountValue(OrderValue value)
		: base(PropertyType.AnimationIterationCount, value)
	{ }

	private IterationCountValue()
	{ }

	internal override OrderValue ParseValue(IList<CssToken> tokens)
	{
		// Only the current token of the value parser is examined, so only the first term decides
		// the result.
		CssValueParser term = new CssValueParser(Token, tokens);
		switch (term.Token.Type)
		{
			case TokenType.Integer:
				Angle number = new NumberParser(true).GetValue(term.Token);
				// Zero passes this check, but any value below zero is rejected with the offending
				// token.
				if (number.Value < 0F)
				{
					throw new CssParseException(term.Token);
				}
				return new OrderValue(term.Token, number);
			case TokenType.KeywordInfinite:
				// "infinite" is stored as positive infinity with the Number unit, so it compares
				// above any finite count.
				return new OrderValue(term.Token, new Angle(float.PositiveInfinity, CssUnitType.Number));
			default:
				throw new CssParseException(term.Token);
		}
	}

	protected override PropertyBase<OrderValue> CreateInstance()
	{
		return new IterationCountValue();
	}

	public static IterationCountValue CreateDefault()
	{
		// The default is a single play of the animation cycle.
		return new IterationCountValue(OrderValue.One());
	}
}
