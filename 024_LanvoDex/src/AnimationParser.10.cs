/*
 * Turns the tokens of an animation shorthand into a list of typed items, one per recognised token,
 * with a small state machine whose current state decides which sub-property an ambiguous token
 * belongs to. ParseTokens appends the items to the list it receives. GetInitialValues supplies one
 * default per sub-property. CreateParser returns a fresh instance built through the private
 * constructor.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Parser for the compound "animation" style property.
/// </summary>
/// <remarks>
/// The sub-properties may appear in any order, but each token is assigned to a
/// sub-property according to the tokens that came before it.
/// </remarks>
internal class AnimationParser : CssPropertyParser
{
	#region Parser States

	/// <summary>
	/// Members are declared in the order the sub-properties may follow one another, and ParseTokens
	/// compares states with "&gt;", so reordering them changes which token sequences are accepted.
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

	#region ctors
	/// <summary>
	/// Creates a new AnimationParser.
	/// </summary>
	internal AnimationParser(ComponentValue value, IList<ComponentValue> input)
		: base(PropertyType.Animation, value, input)
	{ }

	/// <summary>
	/// Used by CreateParser to produce a bare instance.
	/// </summary>
	private AnimationParser()
	{ }
	#endregion

	#region Overrides

	protected override AnimationItemList ParseTokens(IList<ComponentValue> tokens, AnimationItemList result)
	{
		// The list must already hold at least one item on entry; an empty one fails with the whole
		// property value.
		if (result.GetCount() == 0)
		{
			throw new ParseException2(GetValue());
		}

		// hasDuration records whether a time value has already become the duration, so that a
		// later time can be read as the delay.
		State state = State.Undefined;
		bool hasDuration = false;
		ComponentValue temp;

		#region Eval
		foreach (ComponentValue token in tokens)
		{
			temp = token;
			switch (token.GetTokenType())
			{
				//AnimationDirection
				case TokenType.KeywordNormal:
				case TokenType.KeywordReverse:
				case TokenType.KeywordAlternate:
				case TokenType.KeywordAlternateReverse:
					// A direction is rejected once a direction or a fill mode has been read.
					if (state > State.IterationCount)
					{
						throw new ParseException2(token);
					}
					state = State.Direction;
					result.Add(new AnimationDirectionItem(GetValue(), new ComponentValue[] { temp }));
					break;

				//AnimationDuration, AnimationDelay
				case TokenType.ValueS:
				case TokenType.ValueMs:
					// The first time value becomes the duration. After a timing function, a time
					// becomes the delay if a duration exists; otherwise it becomes the duration
					// and the state stays TimingFunction. For "ease 2s 1s": ease sets
					// TimingFunction, 2s becomes the duration and 1s the delay.
					if (state == State.Undefined || state == State.Name)
					{
						state = State.Duration;
						result.Add(new AnimationDurationItem(GetValue(), new ComponentValue[] { temp }));
						hasDuration = true;
					}
					else if (state == State.TimingFunction && hasDuration)
					{
						result.Add(new AnimationDelayItem(GetValue(), new ComponentValue[] { temp }));
						state = State.Delay;
					}
					else if (state == State.TimingFunction)
					{
						result.Add(new AnimationDurationItem(GetValue(), new ComponentValue[] { temp }));
						hasDuration = true;
					}
					else
					{
						throw new ParseException2(token);
					}
					break;

				//AnimationIterationCount
				case TokenType.KeywordInfinite:
				case TokenType.Integer:
					// An iteration count is rejected after an earlier count, a direction or a fill
					// mode.
					if (state > State.Delay)
					{
						throw new ParseException2(token);
					}
					state = State.IterationCount;
					result.Add(new AnimationIterationItem(GetValue(), new ComponentValue[] { temp }));
					break;

				//AnimationName, AnimationFillMode
				case TokenType.Ident:
				case TokenType.KeywordNone:
					// Only a leading identifier or none becomes the name; a later none is read as
					// fill mode, and any later identifier fails.
					if (state == State.Undefined)
					{
						result.Add(new AnimationNameItem(GetValue(), new ComponentValue[] { temp }));
						state = State.Name;
					}
					else if (token.GetTokenType() == TokenType.KeywordNone)
					{
						result.Add(new AnimationFillModeItem(GetValue(), new ComponentValue[] { temp }));
						state = State.FillMode;
					}
					else
					{
						throw new ParseException2(token);
					}
					break;
				//AnimationTimingFunction
				case TokenType.KeywordLinear:
				case TokenType.KeywordEase:
				case TokenType.KeywordEaseIn:
				case TokenType.KeywordEaseOut:
				case TokenType.KeywordEaseInOut:
				case TokenType.KeywordCubicBezier:
					// Timing functions are accepted only at the start, after the name or after the
					// duration.
					if (state > State.Duration)
					{
						throw new ParseException2(token);
					}
					state = State.TimingFunction;
					result.Add(new AnimationTimingItem(GetValue(), new ComponentValue[] { temp }));
					break;

				//AnimationFillMode
				case TokenType.KeywordForwards:
				case TokenType.KeywordBackwards:
				case TokenType.KeywordBoth:
					if (state > State.Direction)
					{
						throw new ParseException2(token);
					}
					state = State.FillMode;
					result.Add(new AnimationFillModeItem(GetValue(), new ComponentValue[] { temp }));
					break;
			}

			// Reaching fill mode ends the scan, and any tokens after it are not examined. Tokens
			// of other types match no case and are passed over.
			if (state == State.FillMode)
			{
				break;
			}
		}
		#endregion

		return result;
	}

	/// <summary>
	/// Supplies seven defaults in this order: name, fill mode, duration, delay, timing, iteration
	/// count, direction.
	/// </summary>
	protected override AnimationItemList GetInitialValues()
	{
		AnimationItemList values = new AnimationItemList();
		values.Add(AnimationNameItem.GetDefault());
		values.Add(AnimationFillModeItem.GetDefault());
		values.Add(AnimationDurationItem.GetDefault());
		values.Add(AnimationDelayItem.GetDefault());
		values.Add(AnimationTimingItem.GetDefault());
		values.Add(AnimationIterationItem.GetDefault());
		values.Add(AnimationDirectionItem.GetDefault());
		return values;
	}

	protected override ParserList<ComponentValue2> CreateParser()
	{
		return new AnimationParser();
	}

	#endregion
}
