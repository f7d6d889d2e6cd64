/*
 * Parses the tokens of an animation shorthand into longhand animation components, using a small
 * state machine that records the last component recognized and rejects tokens that arrive out of
 * the accepted order. CollectAnimations appends one component per recognized token to a list
 * handed in by the base class. CreateDefaultAnimations builds a list holding the initial value of
 * each of the seven longhands. CreateInstance produces a new empty instance through the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationProperty : ShorthandPropertyBase
{
    /// <summary>
    /// Last component recognized. Each token type is accepted only from certain states, so values
    /// roughly follow the order name, duration, timing function, delay, iteration count, direction,
    /// fill mode.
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

    /// <summary>
    /// Tags the shorthand as PropertyType.Animation and keeps the origin token, which every error
    /// and every created component refers to.
    /// </summary>
    internal AnimationProperty(CssToken origin, IList<CssToken> tokens)
        : base(PropertyType.Animation, origin, tokens)
    { }

    /// <summary>
    /// Used only by CreateInstance.
    /// </summary>
    private AnimationProperty()
    { }

    protected override ComponentValueList CollectAnimations(IList<CssToken> tokens, ComponentValueList animations)
    {
        // The supplied list must already hold entries, or parsing fails at the origin token; new
        // components are appended after the existing ones.
        if (animations.GetCount() == 0)
        {
            throw new CssParseException(GetOrigin());
        }

        State state = State.Undefined;
        // Separates the first time value from the second: the first becomes the duration, any
        // later one becomes the delay.
        bool hasDuration = false;

        foreach (CssToken token in tokens)
        {
            // Token types without a case here are skipped and leave the state unchanged.
            switch (token.GetTokenType())
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // An identifier or none is a name only as the first value. Later, none becomes
                    // a fill mode, which ends parsing, and a second identifier throws; for
                    // example, "slide none" yields a name and a fill mode.
                    if (state == State.Undefined)
                    {
                        animations.Add(new AnimationNameProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.Name;
                    }
                    else if (token.GetTokenType() == TokenType.KeywordNone)
                    {
                        animations.Add(new AnimationFillModeProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    // A time at the start or right after the name is the duration.
                    if (state == State.Undefined || state == State.Name)
                    {
                        animations.Add(new AnimationDurationProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.Duration || state == State.TimingFunction)
                    {
                        // Reaching TimingFunction without a duration happens when the timing
                        // function comes first. For "ease 1s 2s", 1s becomes the duration and 2s
                        // the delay; for "1s ease 2s", 2s becomes the delay.
                        if (hasDuration)
                        {
                            animations.Add(new AnimationDelayProperty(GetOrigin(), new CssToken[] { token }));
                            state = State.Delay;
                        }
                        else
                        {
                            animations.Add(new AnimationDurationProperty(GetOrigin(), new CssToken[] { token }));
                            // The state is left as it is, so a following time value is still
                            // accepted and read as the delay.
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        // A time after a delay, iteration count or direction is rejected; for
                        // example, the third value in "1s 2s 3s" throws.
                        throw new CssParseException(token);
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted only before a delay; a second timing function,
                    // as in "ease linear", throws.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        animations.Add(new AnimationTimingFunctionProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.TimingFunction;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // Iteration counts are accepted until a direction appears; a second count
                    // throws because IterationCount is not in the list.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay)
                    {
                        animations.Add(new AnimationIterationCountProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.IterationCount;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction may follow every earlier component, but a second direction
                    // throws.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        animations.Add(new AnimationDirectionProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.Direction;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (state != State.FillMode)
                    {
                        animations.Add(new AnimationFillModeProperty(GetOrigin(), new CssToken[] { token }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;
            }

            // Once a fill mode is recorded, the remaining tokens are not examined; in "slide none
            // 2s", 2s is ignored.
            if (state == State.FillMode)
            {
                break;
            }
        }

        return animations;
    }

    protected override ComponentValueList CreateDefaultAnimations()
    {
        // Holds one initial value per longhand in a fixed order, starting with name and fill mode.
        ComponentValueList animations = new ComponentValueList();
        animations.Add(AnimationNameProperty.CreateInitialValue());
        animations.Add(AnimationFillModeProperty.CreateInitialValue());
        animations.Add(AnimationDurationProperty.CreateInitialValue());
        animations.Add(AnimationDelayProperty.CreateInitialValue());
        animations.Add(AnimationTimingFunctionProperty.CreateInitialValue());
        animations.Add(AnimationIterationCountProperty.CreateInitialValue());
        animations.Add(AnimationDirectionProperty.CreateInitialValue());

        return animations;
    }

    /// <summary>
    /// The base class receives a fresh, unconfigured instance typed as
    /// PropertyBase&lt;IAnimationFactory&gt;.
    /// </summary>
    protected override PropertyBase<IAnimationFactory> CreateInstance()
    {
        return new AnimationProperty();
    }
}
