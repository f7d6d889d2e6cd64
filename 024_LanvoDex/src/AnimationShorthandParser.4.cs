/*
 * Expands an animation shorthand's component values into separate longhand declarations for name,
 * duration, timing function, delay, iteration count, direction and fill mode. Expand walks the
 * components once as a small state machine. Each token kind is accepted only while the state is at
 * or before its own slot, and accepting it moves the state forward, so out-of-order tokens throw
 * CssParseException. CreateDefaultAnimations supplies the defaults, and CreateInstance returns an
 * empty parser built through the private constructor.
 */
using System.Collections.Generic;

internal partial class AnimationShorthandParser : ShorthandPropertyBase
{
	internal AnimationShorthandParser(ComponentValue2 name, IList<ComponentValue2> components)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, name, components)
	{
	}

	/// <summary>
	/// Used by CreateInstance to build an instance with no name or components.
	/// </summary>
	private AnimationShorthandParser()
	{
	}

	protected override DeclarationList Expand(IList<ComponentValue2> components, DeclarationList declarations)
	{
		// The caller must pass a non-empty declarations list; an empty one is reported as a parse
		// error at the shorthand's name token.
		if (declarations.GetCount() == 0)
		{
			throw new CssParseException(GetNameToken());
		}
		// state records the last slot filled; hasDuration tells whether a later time value is the
		// duration or the delay.
		State state = State.Undefined;
		bool hasDuration = false;
		using (IEnumerator<ComponentValue2> enumerator = components.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ComponentValue2 component = enumerator.Current;
				LanvoDex.General.Paper.Css.Parser.TokenType tokenType = component.GetTokenType();
				// Token kinds not listed below are skipped without changing state.
				switch (tokenType)
				{
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
					// The first identifier or none becomes the animation name. A later none is
					// read as a fill mode, and any later plain identifier is an error.
					if (state == State.Undefined)
					{
						declarations.Add(new AnimationNameValue(GetNameToken(), new ComponentValue2[1] { component }));
						state = State.Name;
					}
					else
					{
						if (tokenType != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
						{
							throw new CssParseException(component);
						}
						declarations.Add(new FillModeValue(GetNameToken(), new ComponentValue2[1] { component }));
						state = State.FillMode;
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
				case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
					// A time before any timing function is the duration. After a timing function,
					// a time becomes the duration if none was seen, else the delay. Example: "2s
					// ease 1s" gives duration 2s, then delay 1s; "ease 2s" gives duration 2s and
					// leaves state at TimingFunction.
					if (state == State.Undefined || state == State.Name)
					{
						declarations.Add(new AnimationDurationParser(GetNameToken(), new ComponentValue2[1] { component }));
						state = State.Duration;
						hasDuration = true;
					}
					else
					{
						// A time right after the duration, or after the delay or any later slot,
						// is rejected.
						if (state != State.TimingFunction)
						{
							throw new CssParseException(component);
						}
						if (hasDuration)
						{
							declarations.Add(new DelayValue(GetNameToken(), new ComponentValue2[1] { component }));
							state = State.Delay;
						}
						else
						{
							declarations.Add(new AnimationDurationParser(GetNameToken(), new ComponentValue2[1] { component }));
							hasDuration = true;
						}
					}
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
					// Timing keywords are rejected once a delay or any later slot has been read.
					if (state != State.Undefined && state != State.Name && state != State.Duration)
					{
						throw new CssParseException(component);
					}
					declarations.Add(new AnimationTimingFunctionProperty(GetNameToken(), new ComponentValue2[1] { component }));
					state = State.TimingFunction;
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
					// An integer or infinite is the iteration count; a second count, or one after
					// a direction or fill mode, is rejected.
					if (state != State.Undefined && state != State.Name && state != State.Duration && state != State.TimingFunction && state != State.Delay)
					{
						throw new CssParseException(component);
					}
					declarations.Add(new IterationCountValue(GetNameToken(), new ComponentValue2[1] { component }));
					state = State.IterationCount;
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
					// Direction keywords may follow any earlier slot but not another direction or
					// a fill mode.
					if (state != State.Undefined && state != State.Name && state != State.Duration && state != State.TimingFunction && state != State.Delay && state != State.IterationCount)
					{
						throw new CssParseException(component);
					}
					declarations.Add(new AnimationDirectionProperty(GetNameToken(), new ComponentValue2[1] { component }));
					state = State.Direction;
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
					if (state != State.Undefined && state != State.Name && state != State.Duration && state != State.TimingFunction && state != State.Delay && state != State.IterationCount && state != State.Direction)
					{
						throw new CssParseException(component);
					}
					declarations.Add(new FillModeValue(GetNameToken(), new ComponentValue2[1] { component }));
					state = State.FillMode;
					break;
				}
				// A fill mode ends parsing, so any components after it are ignored without error.
				if (state == State.FillMode)
				{
					break;
				}
			}
		}
		return declarations;
	}

	protected override DeclarationList CreateDefaultAnimations()
	{
		// Supplies one default declaration for each of the seven longhands.
		return new DeclarationList
		{
			AnimationNameValue.CreateDefault(),
			FillModeValue.CreateDefault(),
			AnimationDurationParser.CreateDefault(),
			DelayValue.CreateDefault(),
			AnimationTimingFunctionProperty.Initial(),
			IterationCountValue.CreateDefault(),
			AnimationDirectionProperty.CreateDefault()
		};
	}

	protected override CssProperty<BorderWidthValue2> CreateInstance()
	{
		return new AnimationShorthandParser();
	}
}
