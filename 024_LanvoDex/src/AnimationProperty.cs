/*
 * Parses the animation shorthand into separate longhand declarations, which it appends to the list
 * passed in, by walking the terms once with a small state machine. Each kind of token is accepted
 * only while the state has not moved past the position allowed for it, and accepting it moves the
 * state forward. A token out of order raises a parse exception at that term.
 * CreateDefaultAnimations supplies the seven longhand defaults, and CreateNew gives a blank
 * instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationProperty : CssMultiPartProperty
{
    internal AnimationProperty(CssTerm error, IList<CssTerm> values)
        : base(PropertyType.Animation, error, values)
    {
    }

    /// <summary>
    /// Parameterless constructor called by CreateNew; it sets no property type or terms here.
    /// </summary>
    private AnimationProperty()
    {
    }

    /// <summary>
    /// Reads the terms in order, appends one longhand for each recognised term to props, and
    /// returns that same list. Example: 'slide 1s ease 2s' moves through Name, Duration,
    /// TimingFunction and Delay, adding a name, a duration, a timing function and a delay. Terms of
    /// any other token type reach the default case and are skipped without changing the state.
    /// </summary>
    protected override DeclarationList ParseAnimations(IList<CssTerm> values, DeclarationList props)
    {
        // props must already hold at least one entry; an empty list is rejected before any term is
        // read.
        if (props.GetCount() == 0)
        {
            throw new CssParseException(GetErrorTerm());
        }

        // state records the last longhand assigned. hasDuration is tracked separately because a
        // timing function can come before any time value, so the state alone cannot tell whether a
        // duration was taken.
        State state = State.Undefined;
        bool hasDuration = false;

        foreach (var value in values)
        {
            switch (value.GetTokenType())
            {
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // The first time value is the duration when nothing beyond the name has been
                    // seen.
                    if (State.Undefined == state || State.Name == state)
                    {
                        props.Add(new AnimationDurationProperty(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (State.Duration == state || State.TimingFunction == state)
                    {
                        // After a duration or timing function, a time value is the delay if a
                        // duration already exists, and the duration otherwise. Example: 'ease 1s
                        // 2s' reaches TimingFunction with no duration, so 1s becomes the duration
                        // with the state left at TimingFunction, and 2s becomes the delay.
                        if (hasDuration)
                        {
                            props.Add(new DelayValue(GetErrorTerm(), new CssTerm[] { value }));
                            state = State.Delay;
                        }
                        else
                        {
                            props.Add(new AnimationDurationProperty(GetErrorTerm(), new CssTerm[] { value }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the very first term can be the name, so 'none' there is the animation
                    // name. A later 'none' is read as the fill mode, and any other later
                    // identifier is an error.
                    if (State.Undefined == state)
                    {
                        props.Add(new AnimationNameValue(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.Name;
                    }
                    else if (value.GetTokenType() == TokenType.KeywordNone)
                    {
                        props.Add(new FillModeValue(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction is allowed until a direction or fill mode has been set. After
                    // it, a time value, iteration count or timing function is rejected.
                    if (State.Undefined == state
                        || State.Name == state
                        || State.Duration == state
                        || State.TimingFunction == state
                        || State.Delay == state
                        || State.IterationCount == state)
                    {
                        props.Add(new DirectionValue(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.Direction;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // The iteration count must come before the direction, so '2 alternate' parses
                    // but 'alternate 2' throws.
                    if (State.Undefined == state
                        || State.Name == state
                        || State.Duration == state
                        || State.TimingFunction == state
                        || State.Delay == state)
                    {
                        props.Add(new IterationCountValue(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.IterationCount;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted only up to the duration, so it cannot follow a
                    // delay, iteration count or direction.
                    if (State.Undefined == state
                        || State.Name == state
                        || State.Duration == state)
                    {
                        props.Add(new TimingFunctionValue(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.TimingFunction;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBoth:
                case TokenType.KeywordBackwards:
                    // A fill mode is accepted in every state except FillMode itself, and the loop
                    // stops once that state is reached.
                    if (State.Undefined == state
                        || State.Name == state
                        || State.Duration == state
                        || State.TimingFunction == state
                        || State.Delay == state
                        || State.IterationCount == state
                        || State.Direction == state)
                    {
                        props.Add(new FillModeValue(GetErrorTerm(), new CssTerm[] { value }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                default:
                    break;
            }

            // The fill mode ends parsing: any terms after it are neither read nor checked.
            if (State.FillMode == state)
            {
                break;
            }
        }

        return props;
    }

    protected override DeclarationList CreateDefaultAnimations()
    {
        DeclarationList list = new DeclarationList();
        list.Add(AnimationNameValue.DefaultAnimationName());
        list.Add(FillModeValue.DefaultFillMode());
        list.Add(AnimationDurationProperty.DefaultAnimationDuration());
        list.Add(DelayValue.DefaultDelay());
        list.Add(TimingFunctionValue.DefaultTimingFunction());
        list.Add(IterationCountValue.DefaultIterationCount());
        list.Add(DirectionValue.DefaultDirection());
        return list;
    }

    /// <summary>
    /// Returns a fresh instance built through the private constructor.
    /// </summary>
    protected override CssPropertyBase<AnimationValue> CreateNew()
    {
        return new AnimationProperty();
    }
}
