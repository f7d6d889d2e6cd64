/*
 * Parses the token list of an animation shorthand into typed sub-values, read left to right by a
 * small state machine. Each recognised token adds one value to the supplied list and records its
 * slot in the state. Later tokens are then limited to slots that may follow: name, duration,
 * timing function, delay, iteration count, direction, fill mode. A token out of order throws
 * CssParseException, and a fill mode ends the scan. DefaultItems supplies the initial values, and
 * CreateParser returns an empty instance built through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationProperty : ShorthandProperty
{
	#region Subtypes

	/// <summary>
	/// Holds the last slot filled; Undefined means no token has matched yet. Each token case lists
	/// the states it may follow.
	/// </summary>
	private enum State
	{
		Undefined,
		Name,
		Duration,
		TimingFunction,
		Delay,
		IterationCount,
		Direction,
		FillMode
	}

	#endregion

	#region Ctor

	internal AnimationProperty(TokenReader model, IList<TokenReader> values) : base(PropertyType.Animation, model, values)
	{
	}

	private AnimationProperty()
	{
	}

	#endregion

	#region Overrides of Subkeywords

	protected override PropertyList Parse(IList<TokenReader> model, PropertyList subkeywords)
	{
		if (subkeywords.ᜁ() == 0)
			throw new CssParseException(ᜊ());

		var state = State.Undefined;
		var hasDuration = false;
		foreach (var value in model)
		{
			switch (value.ᜅ())
			{
				case TokenType.Ident:
				case TokenType.KeywordNone:
					// Only the first identifier or none becomes the name. A later none is read as
					// a fill mode, so "2s none" gives duration 2s and fill mode none, while a
					// second plain identifier throws.
					if (state == State.Undefined)
					{
						subkeywords.Add(new IdentifierValue(ᜊ(), new[] { value }));
						state = State.Name;
					}
					else if (value.ᜅ() == TokenType.KeywordNone)
					{
						subkeywords.Add(new FillModeValue(ᜊ(), new[] { value }));
						state = State.FillMode;
					}
					else
						throw new CssParseException(value);
					break;
				case TokenType.ValueS:
				case TokenType.ValueMs:
					switch (state)
					{
						// The first time value is the duration; a later one after the duration or a
						// timing function is the delay; a time in any other place throws.
						case State.Undefined:
						case State.Name:
							subkeywords.Add(new DurationValue(ᜊ(), new[] { value }));
							hasDuration = true;
							state = State.Duration;
							break;
						case State.Duration:
						case State.TimingFunction:
							// A timing function can come before any time, so hasDuration decides
							// the role here. "ease 1s 2s" gives duration 1s, and because the state
							// stays TimingFunction, 2s becomes the delay.
							if (hasDuration)
							{
								subkeywords.Add(new DelayValue(ᜊ(), new[] { value }));
								state = State.Delay;
							}
							else
							{
								subkeywords.Add(new DurationValue(ᜊ(), new[] { value }));
								hasDuration = true;
							}
							break;
						default:
							throw new CssParseException(value);
					}
					break;
				case TokenType.KeywordLinear:
				case TokenType.KeywordEase:
				case TokenType.KeywordEaseIn:
				case TokenType.KeywordEaseOut:
				case TokenType.KeywordEaseInOut:
				case TokenType.KeywordCubicBezier:
					// A timing function must come before any delay, count, direction or fill mode.
					if (state != State.Undefined &&
						state != State.Name &&
						state != State.Duration)
						throw new CssParseException(value);
					subkeywords.Add(new AnimationTimingFunctionProperty(ᜊ(), new[] { value }));
					state = State.TimingFunction;
					break;
				case TokenType.Integer:
				case TokenType.KeywordInfinite:
					// A count cannot follow another count, so "1s 2 3" throws on the 3.
					if (state != State.Undefined &&
						state != State.Name &&
						state != State.Duration &&
						state != State.TimingFunction &&
						state != State.Delay)
						throw new CssParseException(value);
					subkeywords.Add(new IterationCountValue(ᜊ(), new[] { value }));
					state = State.IterationCount;
					break;
				case TokenType.KeywordNormal:
				case TokenType.KeywordReverse:
				case TokenType.KeywordAlternate:
				case TokenType.KeywordAlternateReverse:
					if (state != State.Undefined &&
						state != State.Name &&
						state != State.Duration &&
						state != State.TimingFunction &&
						state != State.Delay &&
						state != State.IterationCount)
						throw new CssParseException(value);
					subkeywords.Add(new DirectionValue(ᜊ(), new[] { value }));
					state = State.Direction;
					break;
				case TokenType.KeywordForwards:
				case TokenType.KeywordBackwards:
				case TokenType.KeywordBoth:
					if (state != State.Undefined &&
						state != State.Name &&
						state != State.Duration &&
						state != State.TimingFunction &&
						state != State.Delay &&
						state != State.IterationCount &&
						state != State.Direction)
						throw new CssParseException(value);
					subkeywords.Add(new FillModeValue(ᜊ(), new[] { value }));
					state = State.FillMode;
					break;
				// Tokens of any other type are skipped and leave the state unchanged.
				default:
					break;
			}

			// Fill mode is the last slot, so any tokens after it are never read.
			if (state == State.FillMode)
				break;
		}

		return subkeywords;
	}

	protected override PropertyList DefaultItems()
	{
		// One initial value for each of the seven slots the parser can fill.
		return new PropertyList
					{
						IdentifierValue.ᜁ(),
						FillModeValue.ᜁ(),
						DurationValue.ᜁ(),
						DelayValue.ᜁ(),
						AnimationTimingFunctionProperty.CreateInitial(),
						IterationCountValue.ᜁ(),
						DirectionValue.ᜁ()
					};
	}

	protected override TypedStyleProperty<DeclarationListText> CreateParser()
	{
		// Hands back a blank instance made with the parameterless constructor.
		return new AnimationProperty();
	}

	#endregion
}
