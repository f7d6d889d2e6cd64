/*
 * Parses the transition shorthand by turning each token into one longhand property. The longhand
 * is chosen by the token's kind and by a state carried from token to token. CreateItems lists the
 * default longhands: property, duration, the initial delay and the timing function.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using Model = LanvoDex.General.Paper.Css.Model;

internal partial class TransitionShorthandProperty : MultiValueProperty
{
	internal TransitionShorthandProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.Transition, token, tokens)
	{
	}

	private TransitionShorthandProperty()
	{
	}

	protected override ComponentList ParseValues(IList<Token> tokens, ComponentList components)
	{
		// An empty declaration has no token to report, so the reader token is reported instead.
		if (tokens.Count == 0)
		{
			throw new UnexpectedTokenException(Reader());
		}
		IEnumerator<Token> enumerator = tokens.GetEnumerator();
		// State persists through the loop, so what a time value means depends on the tokens before
		// it.
		State state = State.Undefined;
		while (enumerator.MoveNext())
		{
			components.Add(ParseItem(enumerator.Current, ref state));
		}
		return components;
	}

	protected override ComponentList CreateItems()
	{
		return new ComponentList
		{
			TransitionPropertyValue.CreateDefault(),
			TransitionDurationProperty.CreateDefault(),
			TransitionDelayProperty.CreateInitial(),
			TransitionTimingFunctionProperty.CreateDefault()
		};
	}

	private CssProperty ParseItem(Token token, ref State state)
	{
		TokenType tokenType = token.Kind;
		switch (tokenType)
		{
		case TokenType.KeywordAll:
		case TokenType.Ident:
		case TokenType.KeywordNone:
			state = State.TransitionProperty;
			// Each branch wraps the single token in an array, because the longhand constructors
			// take a token list.
			return new TransitionPropertyValue(Reader(), new Token[] { token });
		case TokenType.ValueS:
		case TokenType.ValueMs:
			// A time value is a duration only at the start or right after a property name;
			// otherwise it is a delay. For opacity 2s 1s ease, opacity sets TransitionProperty, 2s
			// becomes the duration, 1s the delay and ease the timing function. In ease 2s, the 2s
			// is a delay.
			if (state == State.Undefined || state == State.TransitionProperty)
			{
				state = State.TransitionDuration;
				return new TransitionDurationProperty(Reader(), new Token[] { token });
			}
			state = State.TransitionDelay;
			return new TransitionDelayProperty(Reader(), new Token[] { token });
		case TokenType.KeywordLinear:
		case TokenType.KeywordEase:
		case TokenType.KeywordEaseIn:
		case TokenType.KeywordEaseOut:
		case TokenType.KeywordEaseInOut:
		case TokenType.KeywordCubicBezier:
			state = State.TransitionTimingFunction;
			return new TransitionTimingFunctionProperty(Reader(), new Token[] { token });
		}
		// Any token kind not listed above is rejected with that token.
		throw new UnexpectedTokenException(token);
	}

	protected override CssPropertyValue<ValueListFormatter> CreateInstance()
	{
		return new TransitionShorthandProperty();
	}
}
