partial class AnimationProperty : ListProperty
{
	/// <summary>
	/// Tags the parsed list with PropertyType.Animation and hands source and terms to the
	/// ListProperty base.
	/// </summary>
	internal AnimationProperty(ComponentValue source, System.Collections.Generic.IList<
		ComponentValue> terms)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation
			, source, terms)
	{
	}

	/// <summary>
	/// The parameterless form lets CreateEmpty build an instance that has no parsed terms.
	/// </summary>
	private AnimationProperty()
	{
	}

	protected override AnimationList ParseAnimations(System.Collections.Generic.IList
		<ComponentValue> terms, AnimationList animations)
	{
		// Throws before any term is read when __n4b227777d4dd1fc61c6f884f() on the supplied list
		// returns 0.
		if (animations.__n4b227777d4dd1fc61c6f884f() == 0)
			throw new CssParseException(ine());

		// curState holds the category of the last accepted term. Categories must come in the order
		// name, duration, timing function, delay, iteration count, direction, fill mode, and a
		// term that is not allowed after curState throws CssParseException. For example, slide 2s
		// ease-in 1s 3 alternate forwards passes through every state in turn.
		State curState = State.Undefined;
		// Lets a time value that follows a leading timing function become the duration instead of
		// the delay.
		bool hasDuration = false;
		foreach (ComponentValue term in terms)
		{
			// Token types not listed in any case fall out of the switch, so the list and curState
			// stay unchanged.
			switch (term.wpa())
			{
			case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
				// Only the first term can be a name. A later none is read as the fill mode, and
				// any later identifier throws.
				if (curState == State.Undefined)
				{
					animations.Add(new AnimationNameItem(ine(), new ComponentValue[] { term }));
					curState = State.Name;
				}
				else if (term.wpa() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
				{
					animations.Add(new FillModeItem(ine(), new ComponentValue[] { term }));
					curState = State.FillMode;
				}
				else
				{
					throw new CssParseException(term);
				}
				break;

			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
			case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
				if (curState == State.Undefined || curState == State.Name)
				{
					animations.Add(new DurationItem(ine(), new ComponentValue[] { term }));
					curState = State.Duration;
					hasDuration = true;
				}
				else if (curState == State.Duration || curState == State.TimingFunction)
				{
					// For ease 1s 2s this branch runs twice. 1s becomes the duration because
					// hasDuration is still false, and the state stays TimingFunction. 2s then
					// becomes the delay.
					if (hasDuration)
					{
						animations.Add(new DelayItem(ine(), new ComponentValue[] { term }));
						curState = State.Delay;
					}
					else
					{
						animations.Add(new DurationItem(ine(), new ComponentValue[] { term }));
						hasDuration = true;
					}
				}
				else
				{
					throw new CssParseException(term);
				}
				break;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
				// A timing function is accepted only from Undefined, Name or Duration, so it
				// cannot follow a delay or another timing function.
				if (curState != State.Undefined && curState != State.Name
					&& curState != State.Duration)
				{
					throw new CssParseException(term);
				}
				animations.Add(new TimingFunctionItem(ine(), new ComponentValue[] { term }));
				curState = State.TimingFunction;
				break;

			case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
				if (curState != State.Undefined && curState != State.Name
					&& curState != State.Duration && curState != State.TimingFunction
					&& curState != State.Delay)
				{
					throw new CssParseException(term);
				}
				animations.Add(new IterationCountItem(ine(), new ComponentValue[] { term }));
				curState = State.IterationCount;
				break;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
				if (curState != State.Undefined && curState != State.Name
					&& curState != State.Duration && curState != State.TimingFunction
					&& curState != State.Delay && curState != State.IterationCount)
				{
					throw new CssParseException(term);
				}
				animations.Add(new DirectionItem(ine(), new ComponentValue[] { term }));
				curState = State.Direction;
				break;

			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
				if (curState != State.Undefined && curState != State.Name
					&& curState != State.Duration && curState != State.TimingFunction
					&& curState != State.Delay && curState != State.IterationCount
					&& curState != State.Direction)
				{
					throw new CssParseException(term);
				}
				animations.Add(new FillModeItem(ine(), new ComponentValue[] { term }));
				curState = State.FillMode;
				break;
			}

			// Reaching FillMode ends the loop, so terms after the fill mode are ignored rather
			// than rejected.
			if (curState == State.FillMode)
				break;
		}
		// Items are appended to the list passed in, and that same list is returned.
		return animations;
	}

	protected override AnimationList CreateDefaultSubValues()
	{
		// Adds one default item per category from each item class's static factory, in the order
		// name, fill mode, duration, delay, timing function, iteration count, direction.
		AnimationList styleValues = new AnimationList();
		styleValues.Add(AnimationNameItem.afvh());
		styleValues.Add(FillModeItem.ajev());
		styleValues.Add(DurationItem.alzd());
		styleValues.Add(DelayItem.aoki());
		styleValues.Add(TimingFunctionItem.lao());
		styleValues.Add(IterationCountItem.aeei());
		styleValues.Add(DirectionItem.uuv());
		return styleValues;
	}

	/// <summary>
	/// Creates an empty instance of this class.
	/// </summary>
	protected override PropertyBase<AnimationValue> CreateEmpty()
	{
		return new AnimationProperty();
	}
}
