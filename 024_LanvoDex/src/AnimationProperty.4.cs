/*
 * Parses the tokens of an animation shorthand into typed component nodes and appends them to the
 * specified-value list it is given. ParseAnimation reads the terms once as a small state machine.
 * valueState records the kind of the last accepted component, and each token kind is accepted only
 * after certain earlier kinds, so an out-of-order token throws a CssParseException. A fill-mode
 * node stops the walk. CreateInitialValues builds a default list with one node of each component
 * kind.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#pragma warning disable 1591

/// <summary>
/// Represents the animation prop.
/// </summary>
internal partial class AnimationProperty : CssPropertyBase
{
	#region Constructor

	internal AnimationProperty(CssTerm term, IList<CssTerm> terms)
		: base(PropertyType.Animation, term, terms)
	{
	}

	private AnimationProperty()
	{
	}

	#endregion

	#region Method
	protected override CssComponentList ParseAnimation(IList<CssTerm> terms, CssComponentList specifiedValues)
	{
		// If this call on specifiedValues returns zero, the method throws before reading any
		// token.
		if (specifiedValues.__n4b227777d4dd1fc61c6f884f() == 0)
		{
			throw new CssParseException(this.isr());
		}

		// hasDuration is kept apart from valueState because a time that follows a timing function
		// can still be the duration when no duration has been seen yet.
		var valueState = State.Undefined;
		var hasDuration = false;
		using (var enumerator = terms.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				var temp = enumerator.Current;

				switch (temp.wwg())
				{
					case TokenType.KeywordNormal:
					case TokenType.KeywordReverse:
					case TokenType.KeywordAlternate:
					case TokenType.KeywordAlternateReverse:
						// A direction keyword is accepted after any earlier component, but not
						// after another direction or after a fill mode.
						if (valueState != State.Undefined
							&& valueState != State.Name
							&& valueState != State.Duration
							&& valueState != State.TimingFunction
							&& valueState != State.Delay
							&& valueState != State.IterationCount)
						{
							throw new CssParseException(temp);
						}
						specifiedValues.Add(new AnimationDirectionNode(this.isr(), new[] { temp }));
						valueState = State.Direction;
						break;
					case TokenType.KeywordInfinite:
					case TokenType.Integer:
						// Iteration counts are refused after an iteration count or a direction, so
						// "2 3" fails on the 3.
						if (valueState != State.Undefined
							&& valueState != State.Name
							&& valueState != State.Duration
							&& valueState != State.TimingFunction
							&& valueState != State.Delay)
						{
							throw new CssParseException(temp);
						}
						specifiedValues.Add(new AnimationIterationNode(this.isr(), new[] { temp }));
						valueState = State.IterationCount;
						break;
					case TokenType.KeywordLinear:
					case TokenType.KeywordEase:
					case TokenType.KeywordEaseIn:
					case TokenType.KeywordEaseOut:
					case TokenType.KeywordEaseInOut:
					case TokenType.KeywordCubicBezier:
						// A timing function may follow only a name or a duration, so a timing
						// function after a delay throws.
						if (valueState != State.Undefined
							&& valueState != State.Name
							&& valueState != State.Duration)
						{
							throw new CssParseException(temp);
						}
						specifiedValues.Add(new AnimationTimingNode(this.isr(), new[] { temp }));
						valueState = State.TimingFunction;
						break;
					case TokenType.KeywordForwards:
					case TokenType.KeywordBackwards:
					case TokenType.KeywordBoth:
						if (valueState != State.Undefined
							&& valueState != State.Name
							&& valueState != State.Duration
							&& valueState != State.TimingFunction
							&& valueState != State.Delay
							&& valueState != State.IterationCount
							&& valueState != State.Direction)
						{
							throw new CssParseException(temp);
						}
						specifiedValues.Add(new AnimationFillModeNode(this.isr(), new[] { temp }));
						valueState = State.FillMode;
						break;
					case TokenType.Ident:
					case TokenType.KeywordNone:
						// An identifier or none is a name only as the first component. A later
						// none is taken as a fill mode, and a later plain identifier throws.
						if (valueState == State.Undefined)
						{
							specifiedValues.Add(new AnimationNameNode(this.isr(), new[] { temp }));
							valueState = State.Name;
						}
						else if (temp.wwg() == TokenType.KeywordNone)
						{
							specifiedValues.Add(new AnimationFillModeNode(this.isr(), new[] { temp }));
							valueState = State.FillMode;
						}
						else
						{
							throw new CssParseException(temp);
						}
						break;
					case TokenType.ValueS:
					case TokenType.ValueMs:
						if (valueState == State.Undefined || valueState == State.Name)
						{
							specifiedValues.Add(new AnimationDurationNode(this.isr(), new[] { temp }));
							valueState = State.Duration;
							hasDuration = true;
						}
						else if (valueState == State.Duration || valueState == State.TimingFunction)
						{
							// For example, "ease 1s 2s" runs as timing, then 1s becomes the
							// duration while the state stays TimingFunction, then 2s becomes the
							// delay.
							if (hasDuration)
							{
								specifiedValues.Add(new AnimationDelayNode(this.isr(), new[] { temp }));
								valueState = State.Delay;
							}
							else
							{
								specifiedValues.Add(new AnimationDurationNode(this.isr(), new[] { temp }));
								hasDuration = true;
							}
						}
						else
						{
							throw new CssParseException(temp);
						}
						break;
					// Any other token type is skipped and leaves the state unchanged.
					default:
						break;
				}

				// A fill mode ends parsing, so any terms after it are never examined.
				if (valueState == State.FillMode)
				{
					break;
				}
			}
		}
		return specifiedValues;
	}

	/// <summary>
	/// The list holds one default node per component, in the order name, fill mode, duration,
	/// delay, timing, iteration, direction.
	/// </summary>
	protected override CssComponentList CreateInitialValues()
	{
		var agg = new CssComponentList();
		agg.Add(AnimationNameNode.agic());
		agg.Add(AnimationFillModeNode.ajwx());
		agg.Add(AnimationDurationNode.amuz());
		agg.Add(AnimationDelayNode.apgn());
		agg.Add(AnimationTimingNode.lfy());
		agg.Add(AnimationIterationNode.aero());
		agg.Add(AnimationDirectionNode.vbt());
		return agg;
	}

	protected override CssProperty<CssPropertyValue> CreateInstance()
	{
		return new AnimationProperty();
	}

	#endregion
}

#pragma warning restore 1591
