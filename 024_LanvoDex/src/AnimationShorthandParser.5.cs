internal partial class AnimationShorthandParser : ShorthandParserBase
{
	internal AnimationShorthandParser(ComponentValue value, System.Collections.Generic.IList<ComponentValue> components) : 
		base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, value, components)
	{
	}

	private AnimationShorthandParser()
	{
	}

	/// <summary>
	/// Walks the tokens once and turns each one into a longhand property, picked by its token type.
	/// The state variable holds the last longhand written, and each case checks it, so longhands
	/// must come in the order name, duration, timing function, delay, iteration count, direction,
	/// fill mode. A token out of that order throws CssParseException. Tokens of any other type
	/// match no case and are skipped.
	/// </summary>
	protected override DeclarationList ParseTokens(System.Collections.Generic.IList<ComponentValue> tokens, DeclarationList declarations)
	{
		// The check runs before any token is read, so a call whose
		// declarations.__n4b227777d4dd1fc61c6f884f() returns 0 throws even for valid input.
		if (declarations.__n4b227777d4dd1fc61c6f884f() == 0)
		{
			throw new CssParseException(imq());
		}
		State state = State.Undefined;
		bool hasDuration = false;
		using (System.Collections.Generic.IEnumerator<ComponentValue> enumerator = tokens.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ComponentValue token = enumerator.Current;
				switch (token.wij())
				{
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					// Only the first token can be the name. After that, only none is accepted, as
					// a fill mode, so "fade none" gives name fade and fill mode none, and a second
					// plain ident throws.
					if (state == State.Undefined)
					{
						declarations.Add(new AnimationNameProperty(imq(), new ComponentValue[] { token }));
						state = State.Name;
					}
					else if (token.wij() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
					{
						declarations.Add(new FillModeProperty(imq(), new ComponentValue[] { token }));
						state = State.FillMode;
					}
					else
					{
						throw new CssParseException(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
					// The first time is the duration, and a later one right after the curve is
					// the delay. So "fade 2s 1s" throws, because a delay needs a curve between it
					// and the duration.
					if (state == State.Undefined || state == State.Name)
					{
						declarations.Add(new DurationProperty(imq(), new ComponentValue[] { token }));
						state = State.Duration;
						hasDuration = true;
					}
					else if (state == State.TimingFunction)
					{
						// Trace of "ease 2s 1s": ease sets TimingFunction, 2s has no duration yet
						// and becomes it, and the state stays TimingFunction, so 1s then becomes
						// the delay.
						if (hasDuration)
						{
							declarations.Add(new DelayProperty(imq(), new ComponentValue[] { token }));
							state = State.Delay;
						}
						else
						{
							declarations.Add(new DurationProperty(imq(), new ComponentValue[] { token }));
							hasDuration = true;
						}
					}
					else
					{
						throw new CssParseException(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
					// A curve is refused once a delay or any later longhand has been read, and a
					// second curve also throws.
					if (state == State.Undefined || state == State.Name || state == State.Duration)
					{
						declarations.Add(new TimingFunctionProperty(imq(), new ComponentValue[] { token }));
						state = State.TimingFunction;
					}
					else
					{
						throw new CssParseException(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
					// Any state before IterationCount is accepted, so a second count such as "3
					// infinite" throws.
					if (state == State.Undefined || state == State.Name || state == State.Duration
						|| state == State.TimingFunction || state == State.Delay)
					{
						declarations.Add(new IterationCountProperty(imq(), new ComponentValue[] { token }));
						state = State.IterationCount;
					}
					else
					{
						throw new CssParseException(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
					// A second direction keyword throws, since Direction is not in this list.
					if (state == State.Undefined || state == State.Name || state == State.Duration
						|| state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
					{
						declarations.Add(new DirectionProperty(imq(), new ComponentValue[] { token }));
						state = State.Direction;
					}
					else
					{
						throw new CssParseException(token);
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
					if (state == State.Undefined || state == State.Name || state == State.Duration
						|| state == State.TimingFunction || state == State.Delay || state == State.IterationCount
						|| state == State.Direction)
					{
						declarations.Add(new FillModeProperty(imq(), new ComponentValue[] { token }));
						state = State.FillMode;
					}
					else
					{
						throw new CssParseException(token);
					}
					break;
				}
				// This break leaves the while loop, not the switch. Once a fill mode is written,
				// any tokens after it are never read.
				if (state == State.FillMode)
				{
					break;
				}
			}
		}
		// Returns the same list it was given, with the parsed longhands appended.
		return declarations;
	}

	protected override DeclarationList CreateInitialValues()
	{
		// Holds one default for each of the seven longhands that ParseTokens can write.
		return new DeclarationList
		{
			AnimationNameProperty.afpy(),
			FillModeProperty.aiyo(),
			DurationProperty.alst(),
			DelayProperty.aodv(),
			TimingFunctionProperty.laa(),
			IterationCountProperty.advq(),
			DirectionProperty.uox()
		};
	}

	protected override PropertyParserBase<CssValue> CreateInstance()
	{
		// Builds a fresh parser through the private parameterless constructor, which gets no value
		// or components.
		return new AnimationShorthandParser();
	}
}
