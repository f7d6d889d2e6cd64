/*
 * Parses the tokens of an animation shorthand declaration into typed component values with a
 * one-way state machine over token types. ParseAnimationValues walks the tokens once, appends one
 * value per accepted token to the caller's list and returns that list. A component is accepted
 * only while the state has not moved past it, so an out-of-order token raises CssParseException.
 * InitialDeclarations builds a seven-entry list of the same components, and CreateFactory returns
 * instances made with the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal partial class AnimationDeclarationParser : ShorthandProperty
{
	internal AnimationDeclarationParser(CssToken token, IList<CssToken> terms)
		: base(PropertyType.Animation, token, terms)
	{
	}
	/// <summary>
	/// Parameterless constructor used by CreateFactory; it passes no token or terms to the base.
	/// </summary>
	private AnimationDeclarationParser()
	{
	}

	protected override ValueList ParseAnimationValues(IList<CssToken> composedValues, ValueList boxes)
	{
		// When this call on boxes returns zero, the exception is raised before any token is read.
		if (boxes.__n4b227777d4dd1fc61c6f884f() == 0)
		{
			throw new CssParseException(izg());
		}
		// Holds the last component accepted; components advance in the order Name, Duration,
		// TimingFunction, Delay, IterationCount, Direction, FillMode.
		AnimationDeclarationParser.State state = AnimationDeclarationParser.State.Undefined;
		// Lets a time that follows a timing function still become the duration when no duration
		// has been seen yet.
		bool hasDuration = false;
		using (IEnumerator<CssToken> enumerator = composedValues.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CssToken current = enumerator.Current;
				// Token types with no case here add nothing and leave the state unchanged.
				switch (current.yjq())
				{
					case TokenType.Ident:
					case TokenType.KeywordNone:
						// Only the first accepted token can be a name. Later, "none" is taken as a
						// fill mode and any other identifier throws; "fade none" yields a name,
						// then a fill mode, and ends the loop.
						if (AnimationDeclarationParser.State.Undefined == state)
						{
							boxes.Add(new AnimationNameKeyword(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.Name;
						}
						else if (current.yjq() != TokenType.KeywordNone)
						{
							throw new CssParseException(current);
						}
						else
						{
							boxes.Add(new FillModeKeyword(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.FillMode;
						}
						break;
					case TokenType.ValueMs:
					case TokenType.ValueS:
						// The first time is the duration. "fade 2s 1s" throws at "1s", because a
						// delay is accepted only right after a timing function.
						if (AnimationDeclarationParser.State.Undefined == state
							|| AnimationDeclarationParser.State.Name == state)
						{
							boxes.Add(new AnimationDurationProperty(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.Duration;
							hasDuration = true;
						}
						else if (AnimationDeclarationParser.State.TimingFunction == state && hasDuration)
						{
							boxes.Add(new AnimationDelayValue(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.Delay;
						}
						else if (AnimationDeclarationParser.State.TimingFunction == state)
						{
							boxes.Add(new AnimationDurationProperty(izg(), new CssToken[]
							{
								current
							}));
							hasDuration = true;
						}
						else
						{
							throw new CssParseException(current);
						}
						break;
					case TokenType.KeywordLinear:
					case TokenType.KeywordEase:
					case TokenType.KeywordEaseIn:
					case TokenType.KeywordEaseOut:
					case TokenType.KeywordEaseInOut:
					case TokenType.KeywordCubicBezier:
						if (AnimationDeclarationParser.State.Undefined == state
							|| AnimationDeclarationParser.State.Name == state
							|| AnimationDeclarationParser.State.Duration == state)
						{
							boxes.Add(new TimingFunctionKeyword(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.TimingFunction;
						}
						else
						{
							throw new CssParseException(current);
						}
						break;
					// Accepted in every state before IterationCount, so "2 3" throws at 3, and a
					// count placed after a direction throws.
					case TokenType.Integer:
					case TokenType.KeywordInfinite:
						if (AnimationDeclarationParser.State.Undefined == state
							|| AnimationDeclarationParser.State.Name == state
							|| AnimationDeclarationParser.State.Duration == state
							|| AnimationDeclarationParser.State.TimingFunction == state
							|| AnimationDeclarationParser.State.Delay == state)
						{
							boxes.Add(new IterationCountValue(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.IterationCount;
						}
						else
						{
							throw new CssParseException(current);
						}
						break;
					case TokenType.KeywordNormal:
					case TokenType.KeywordReverse:
					case TokenType.KeywordAlternate:
					case TokenType.KeywordAlternateReverse:
						if (AnimationDeclarationParser.State.Undefined == state
							|| AnimationDeclarationParser.State.Name == state
							|| AnimationDeclarationParser.State.Duration == state
							|| AnimationDeclarationParser.State.TimingFunction == state
							|| AnimationDeclarationParser.State.Delay == state
							|| AnimationDeclarationParser.State.IterationCount == state)
						{
							boxes.Add(new AnimationDirectionProperty(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.Direction;
						}
						else
						{
							throw new CssParseException(current);
						}
						break;
					case TokenType.KeywordForwards:
					case TokenType.KeywordBackwards:
					case TokenType.KeywordBoth:
						if (AnimationDeclarationParser.State.Undefined == state
							|| AnimationDeclarationParser.State.Name == state
							|| AnimationDeclarationParser.State.Duration == state
							|| AnimationDeclarationParser.State.TimingFunction == state
							|| AnimationDeclarationParser.State.Delay == state
							|| AnimationDeclarationParser.State.IterationCount == state
							|| AnimationDeclarationParser.State.Direction == state)
						{
							boxes.Add(new FillModeKeyword(izg(), new CssToken[]
							{
								current
							}));
							state = AnimationDeclarationParser.State.FillMode;
						}
						else
						{
							throw new CssParseException(current);
						}
						break;
				}
				// Once a fill mode is added the loop ends, so tokens after it are neither checked
				// nor added.
				if (AnimationDeclarationParser.State.FillMode == state)
				{
					break;
				}
			}
		}
		// The same list that was passed in, with the parsed values appended after whatever it
		// already held.
		return boxes;
	}

	protected override ValueList InitialDeclarations()
	{
		// One entry per component, in an order unlike the parse order: fill mode comes second and
		// delay precedes the timing function.
		ValueList values = new ValueList();
		values.Add(AnimationNameKeyword.aiup());
		values.Add(FillModeKeyword.amsd());
		values.Add(AnimationDurationProperty.CreateInitial());
		values.Add(AnimationDelayValue.asrt());
		values.Add(TimingFunctionKeyword.lpf());
		values.Add(IterationCountValue.ahax());
		values.Add(AnimationDirectionProperty.CreateDefault());
		return values;
	}

	protected override PropertyBase2<BackgroundValue> CreateFactory()
	{
		// The new instance comes from the private constructor, so it carries no token or terms of
		// its own.
		return new AnimationDeclarationParser();
	}
}
