/// <summary>
/// Represents a production for animation properties.
/// </summary>
partial class AnimationShorthandParser
	: FontBaseProperty
{
	/// <summary>
	/// Passes PropertyType.Animation to the base together with the constraints and the declaration
	/// tokens.
	/// </summary>
	internal AnimationShorthandParser(CssValue constraints, System.Collections.Generic.IList<CssValue> declarationTokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, constraints, declarationTokens)
	{
	}

	/// <summary>
	/// Used only by CreateInstance below to make an empty instance.
	/// </summary>
	private AnimationShorthandParser()
	{
	}

	/// <summary>
	/// Reads the tokens once, left to right, as a state machine: state holds the kind of the last
	/// item added. Each token kind is accepted only from certain states, and otherwise a
	/// CssParseException is thrown for that token. New items are appended to the list passed in,
	/// and that same list is returned.
	/// </summary>
	protected override CssValueList ParseItems(System.Collections.Generic.IList<CssValue> values, CssValueList items)
	{
		// Parsing is refused before any token is read when items.__n4b227777d4dd1fc61c6f884f()
		// returns zero; the exception is built from ivs(), not from a token.
		if (items.__n4b227777d4dd1fc61c6f884f() == 0)
		{
			throw new CssParseException(ivs());
		}

		// hasDuration records whether a duration item has been added, so a later time value after
		// a timing function becomes the delay instead.
		State state = State.Undefined;
		bool hasDuration = false;

		foreach (CssValue item in values)
		{
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = item.xos();

			// Token kinds not listed below match no case, so they are skipped without adding an
			// item or throwing.
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					// The first identifier or none becomes the name. After that, only none is
					// accepted, as a fill mode, so "slide none" gives name slide and fill mode
					// none.
					if (state == State.Undefined)
					{
						items.Add(new AnimationNameItem(ivs(), new CssValue[] { item }));
						state = State.Name;
					}
					else
					{
						if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
						{
							throw new CssParseException(item);
						}
						items.Add(new AnimationFillModeItem(ivs(), new CssValue[] { item }));
						state = State.FillMode;
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
					// "2s ease 1s" gives duration, then timing, then delay. "ease 2s" gives
					// timing, then duration, and the state stays TimingFunction, so a later "1s"
					// becomes the delay. A time value in Duration, Delay or any later state
					// throws.
					switch (state)
					{
						case State.Undefined:
						case State.Name:
							items.Add(new AnimationDurationItem(ivs(), new CssValue[] { item }));
							state = State.Duration;
							hasDuration = true;
							break;

						case State.TimingFunction:
							if (hasDuration)
							{
								items.Add(new AnimationDelayItem(ivs(), new CssValue[] { item }));
								state = State.Delay;
							}
							else
							{
								items.Add(new AnimationDurationItem(ivs(), new CssValue[] { item }));
								hasDuration = true;
							}
							break;

						default:
							throw new CssParseException(item);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
					// Any state up to Delay allows a count, but a second count throws because
					// IterationCount is not listed.
					switch (state)
					{
						case State.Undefined:
						case State.Name:
						case State.Duration:
						case State.TimingFunction:
						case State.Delay:
							items.Add(new AnimationIterationItem(ivs(), new CssValue[] { item }));
							state = State.IterationCount;
							break;

						default:
							throw new CssParseException(item);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
					// A timing function is allowed only before any delay, count, direction or fill
					// mode.
					switch (state)
					{
						case State.Undefined:
						case State.Name:
						case State.Duration:
							items.Add(new AnimationTimingItem(ivs(), new CssValue[] { item }));
							state = State.TimingFunction;
							break;

						default:
							throw new CssParseException(item);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
					// A direction may follow any component except another direction or a fill
					// mode.
					switch (state)
					{
						case State.Undefined:
						case State.Name:
						case State.Duration:
						case State.TimingFunction:
						case State.Delay:
						case State.IterationCount:
							items.Add(new AnimationDirectionItem(ivs(), new CssValue[] { item }));
							state = State.Direction;
							break;

						default:
							throw new CssParseException(item);
					}
					break;

				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
					// A fill mode is allowed from every state except FillMode.
					switch (state)
					{
						case State.Undefined:
						case State.Name:
						case State.Duration:
						case State.TimingFunction:
						case State.Delay:
						case State.IterationCount:
						case State.Direction:
							items.Add(new AnimationFillModeItem(ivs(), new CssValue[] { item }));
							state = State.FillMode;
							break;

						default:
							throw new CssParseException(item);
					}
					break;
			}

			// Parsing stops at the first fill mode, so any later tokens are never read. For
			// example, in "x forwards 2s" the "2s" is ignored.
			if (state == State.FillMode)
			{
				return items;
			}
		}

		// Reached when the tokens run out without a fill mode.
		return items;
	}

	/// <summary>
	/// Builds one default entry from each item class's static factory, in a fixed order: name, fill
	/// mode, duration, delay, timing, iteration count, direction.
	/// </summary>
	protected override CssValueList DefaultItems()
	{
		CssValueList tokenReader = new CssValueList();

		tokenReader.Add(AnimationNameItem.ahnq());
		tokenReader.Add(AnimationFillModeItem.alfp());
		tokenReader.Add(AnimationDurationItem.aoiz());
		tokenReader.Add(AnimationDelayItem.aqwc());
		tokenReader.Add(AnimationTimingItem.lka());
		tokenReader.Add(AnimationIterationItem.afvy());
		tokenReader.Add(AnimationDirectionItem.vqs());

		return tokenReader;
	}

	/// <summary>
	/// Returns a new instance built by the private constructor, so no constraints or tokens are
	/// passed to the base.
	/// </summary>
	protected override CssProperty2<CssValueBase> CreateInstance()
	{
		return new AnimationShorthandParser();
	}
}
