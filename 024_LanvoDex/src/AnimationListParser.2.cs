/*
 * Parses the value of the animation shorthand into one typed declaration per recognised component,
 * using a small state machine over the component tokens. ParseValues walks the tokens in order and
 * decides what each one means from its token type together with the state left by earlier tokens,
 * appending the matching value to the list it was given. CreateDefaultValues supplies a default
 * for each of the seven components, and CreateParser hands the base class a fresh instance built
 * with the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationListParser : ShorthandPropertyBase
{
    internal AnimationListParser(ComponentValue current, IList<ComponentValue> resultList)
        : base(PropertyType.Animation, current, resultList)
    {
    }

    private AnimationListParser() { }

    protected override DeclarationList ParseValues(IList<ComponentValue> current, DeclarationList resultList)
    {
        // The list passed in must already hold at least one entry; an empty list is rejected with
        // an exception carrying the source value.
        if (resultList.GetCount() == 0)
            throw new CssParseException(GetSourceValue());

        // state records the last component recognised; hasDuration remembers whether a time has
        // already been taken as the duration, because the first time seen is a duration and a
        // later one is a delay.
        State state = State.Undefined;
        bool hasDuration = false;

        // Tokens whose type matches no case below leave state unchanged and are skipped.
        foreach (ComponentValue unit in current)
        {
	        switch (unit.GetTokenType())
	        {
		        case TokenType.Ident:
		        case TokenType.KeywordNone:
			        switch (state)
			        {
				        // An identifier becomes the animation name only when it is the first
				        // recognised component; afterwards only the none keyword is accepted, and
				        // it is read as a fill mode, which ends parsing.
				        case State.Undefined:
					        resultList.Add(new AnimationNameValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.Name;
					        break;
				        default:
					        if (unit.GetTokenType() != TokenType.KeywordNone)
						        throw new CssParseException(unit);
					        resultList.Add(new AnimationFillModeValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.FillMode;
					        break;
			        }
			        break;
		        case TokenType.ValueMs:
		        case TokenType.ValueS:
			        switch (state)
			        {
				        case State.Undefined:
				        case State.Name:
					        resultList.Add(new AnimationDurationValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.Duration;
					        hasDuration = true;
					        break;
				        // A time after a timing function becomes a delay only if a duration came
				        // first; for 'ease 2s 1s', 2s becomes the duration while state stays
				        // TimingFunction, and 1s then becomes the delay.
				        case State.TimingFunction:
					        if (hasDuration)
					        {
					        	resultList.Add(new AnimationDelayValue(GetSourceValue(), new ComponentValue[] { unit }));
					        	state = State.Delay;
					        }
					        else
					        {
					        	resultList.Add(new AnimationDurationValue(GetSourceValue(), new ComponentValue[] { unit }));
					        	hasDuration = true;
					        }
					        break;
				        // A time following a duration, delay or any later component throws, so
				        // 'slide 1s 2s' fails on 2s.
				        default:
					        throw new CssParseException(unit);
			        }
			        break;
		        case TokenType.KeywordLinear:
		        case TokenType.KeywordEase:
		        case TokenType.KeywordEaseIn:
		        case TokenType.KeywordEaseOut:
		        case TokenType.KeywordEaseInOut:
		        case TokenType.KeywordCubicBezier:
			        switch (state)
			        {
				        case State.Undefined:
				        case State.Name:
				        case State.Duration:
					        resultList.Add(new AnimationTimingFunctionValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.TimingFunction;
					        break;
				        default:
					        throw new CssParseException(unit);
			        }
			        break;
		        // Both 'infinite' and a bare integer are taken as the iteration count, accepted
		        // only until a direction or fill mode has appeared.
		        case TokenType.KeywordInfinite:
		        case TokenType.Integer:
			        switch (state)
			        {
				        case State.Undefined:
				        case State.Name:
				        case State.Duration:
				        case State.TimingFunction:
				        case State.Delay:
					        resultList.Add(new AnimationIterationCountValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.IterationCount;
					        break;
				        default:
					        throw new CssParseException(unit);
			        }
			        break;
		        case TokenType.KeywordNormal:
		        case TokenType.KeywordReverse:
		        case TokenType.KeywordAlternate:
		        case TokenType.KeywordAlternateReverse:
			        switch (state)
			        {
				        case State.Undefined:
				        case State.Name:
				        case State.Duration:
				        case State.TimingFunction:
				        case State.Delay:
				        case State.IterationCount:
					        resultList.Add(new AnimationDirectionValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.Direction;
					        break;
				        default:
					        throw new CssParseException(unit);
			        }
			        break;
		        case TokenType.KeywordBoth:
		        case TokenType.KeywordForwards:
		        case TokenType.KeywordBackwards:
			        switch (state)
			        {
				        case State.Undefined:
				        case State.Name:
				        case State.Duration:
				        case State.TimingFunction:
				        case State.IterationCount:
				        case State.Direction:
				        case State.Delay:
					        resultList.Add(new AnimationFillModeValue(GetSourceValue(), new ComponentValue[] { unit }));
					        state = State.FillMode;
					        break;
				        default:
					        throw new CssParseException(unit);
			        }
			        break;
	        }

	        // Fill mode is terminal, so any tokens after it are never examined; 'slide 2s ease 1s
	        // infinite alternate both' passes through Name, Duration, TimingFunction, Delay,
	        // IterationCount, Direction and stops at FillMode.
	        if (state == State.FillMode)
		        break;
        }

        return resultList;
    }

    /// <summary>
    /// Builds one default value for each component, in the fixed order name, fill mode, duration,
    /// delay, timing function, iteration count and direction.
    /// </summary>
    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList list = new DeclarationList();
        list.Add(AnimationNameValue.CreateInstance());
        list.Add(AnimationFillModeValue.CreateInstance());
        list.Add(AnimationDurationValue.CreateInstance());
        list.Add(AnimationDelayValue.CreateInstance());
        list.Add(AnimationTimingFunctionValue.CreateInstance());
        list.Add(AnimationIterationCountValue.CreateInstance());
        list.Add(AnimationDirectionValue.CreateInstance());
        return list;
    }

    protected override PropertyBase<FontPropertyValue> CreateParser()
    {
        return new AnimationListParser();
    }

    /// <summary>
    /// The switches compare these members only by name, so their declaration order carries no
    /// meaning.
    /// </summary>
    private enum State
    {
        Undefined,
        Duration,
        Delay,
        TimingFunction,
        IterationCount,
        Direction,
        FillMode,
        Name
    }
}
