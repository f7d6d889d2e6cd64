/*
 * Splits the token list of an animation shorthand into separate longhand properties using a small
 * state machine. Each accepted token adds one property to the list passed in and moves the state
 * forward. A token is accepted only while the state has not yet passed its slot in the order name,
 * duration, timing function, delay, iteration count, direction, fill mode; a token that comes too
 * late throws. The loop stops once a fill mode is stored. CreateDefaultProperties supplies one
 * default for each of the seven longhands, and CreateParser makes a new instance through the
 * private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationParser : CssPropertyParser
{
    internal AnimationParser(CssTerm initialToken, IList<CssTerm> tokens)
        : base(PropertyType.Animation, initialToken, tokens)
    {
    }

    private AnimationParser()
    {
    }

    #region Overrides

    /// <summary>
    /// Appends to and returns the same list it is given, so the caller's entries stay in front of
    /// the parsed ones.
    /// </summary>
    protected override PropertyList ParseAnimation(IList<CssTerm> tokens, PropertyList properties)
    {
        // The list must already hold at least one entry, or the error is reported at the initial
        // term.
        if (properties.GetCount() == 0)
            throw new ParseException2(GetInitialTerm());

        // Holds the last slot that was filled. Every case accepts its token only from the states
        // it lists, so the slots must appear in order.
        State state = State.Undefined;
        // Tells a first time value from a second one after a timing function: the first becomes
        // the duration and the second becomes the delay.
        bool hasDuration = false;

        foreach (var token in tokens)
        {
            switch (token.Type)
            {
                // <animation-name>, or 'none' as <animation-fill-mode> after the name
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first accepted token can be a name. A later identifier throws,
                    // while a later 'none' is stored as the fill mode, so "fade none" gives name
                    // "fade" and fill mode "none".
                    if (state == State.Undefined)
                    {
                        properties.Add(new AnimationNameProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.Name;
                    }
                    else if (token.Type == TokenType.KeywordNone)
                    {
                        properties.Add(new AnimationFillModeProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.FillMode;
                    }
                    else
                        throw new ParseException2(token);
                    break;
                // The first time is the duration, a time after the timing function is the delay
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // Example "1s ease 2s": 1s is the duration, ease is the timing function, and
                    // 2s becomes the delay because hasDuration is true.
                    if (state == State.Undefined || state == State.Name)
                    {
                        properties.Add(new AnimationDurationProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.TimingFunction)
                    {
                        // Example "ease 1s 2s": 1s becomes the duration and the state stays
                        // TimingFunction, so 2s then becomes the delay.
                        if (hasDuration)
                        {
                            properties.Add(new AnimationDelayProperty(GetInitialTerm(), new CssTerm[] { token }));
                            state = State.Delay;
                        }
                        else
                        {
                            properties.Add(new AnimationDurationProperty(GetInitialTerm(), new CssTerm[] { token }));
                            hasDuration = true;
                        }
                    }
                    else
                        throw new ParseException2(token);
                    break;
                // <animation-timing-function>
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing keyword after a delay, iteration count, direction or fill mode
                    // throws.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        properties.Add(new AnimationTimingFunctionProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.TimingFunction;
                    }
                    else
                        throw new ParseException2(token);
                    break;
                // <animation-iteration-count>
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // A second iteration count throws, because IterationCount is not in this list.
                    if (state == State.Undefined || state == State.Name || state == State.Duration ||
                        state == State.TimingFunction || state == State.Delay)
                    {
                        properties.Add(new AnimationIterationCountProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.IterationCount;
                    }
                    else
                        throw new ParseException2(token);
                    break;
                // <animation-direction>
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // 'normal' is always read here as the direction, never as any other part.
                    if (state == State.Undefined || state == State.Name || state == State.Duration ||
                        state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        properties.Add(new AnimationDirectionProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.Direction;
                    }
                    else
                        throw new ParseException2(token);
                    break;
                // <animation-fill-mode>
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (state == State.Undefined || state == State.Name || state == State.Duration ||
                        state == State.TimingFunction || state == State.Delay || state == State.IterationCount ||
                        state == State.Direction)
                    {
                        properties.Add(new AnimationFillModeProperty(GetInitialTerm(), new CssTerm[] { token }));
                        state = State.FillMode;
                    }
                    else
                        throw new ParseException2(token);
                    break;
                // Token types not handled above are skipped and leave the state unchanged.
                default:
                    break;
            }

            // The fill mode is the last part of the shorthand
            if (state == State.FillMode)
                break;
        }

        // Tokens after a fill mode are never examined.
        return properties;
    }

    /// <summary>
    /// The order here is name, fill mode, duration, delay, timing function, iteration count,
    /// direction, which is not the order the parser accepts.
    /// </summary>
    protected override PropertyList CreateDefaultProperties()
    {
        var properties = new PropertyList();
        properties.Add(AnimationNameProperty.CreateDefault());
        properties.Add(AnimationFillModeProperty.CreateDefault());
        properties.Add(AnimationDurationProperty.CreateDefault());
        properties.Add(AnimationDelayProperty.CreateDefault());
        properties.Add(AnimationTimingFunctionProperty.CreateDefault());
        properties.Add(AnimationIterationCountProperty.CreateDefault());
        properties.Add(AnimationDirectionProperty.CreateDefault());
        return properties;
    }

    /// <summary>
    /// The private constructor passes no property type or terms to the base.
    /// </summary>
    protected override CssProperty3<HandlerValue> CreateParser()
    {
        return new AnimationParser();
    }

    #endregion

    /// <summary>
    /// States are only compared for equality, so their numeric values do not matter.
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
}
