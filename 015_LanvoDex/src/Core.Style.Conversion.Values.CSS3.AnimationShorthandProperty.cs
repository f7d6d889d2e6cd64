/*
 * Splits the tokens of an animation shorthand into one longhand value per component, using a small
 * state machine. ParseTokens walks the tokens once, and the State value records the last component
 * accepted. Each recognised token type is allowed only after components that come earlier in the
 * order name, duration, timing function, delay, iteration count, direction, fill mode; otherwise
 * it throws a ParseException. Each accepted token is appended to the incoming list as its own
 * longhand property. A fill-mode token ends the walk.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationShorthandProperty : PropertyBase
{
    internal AnimationShorthandProperty(TokenReader tokenReader, IList<TokenReader> tokenSplitCollection)
        : base(PropertyType.Animation, tokenReader, tokenSplitCollection) { }

    /// <summary>
    /// Names the last component ParseTokens accepted, in the order the shorthand grammar expects; a
    /// component is only taken after states listed before it.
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

    protected override CssValueList ParseTokens(IList<TokenReader> tokenList, CssValueList propertyValues)
    {
        // An empty starting list is rejected before any token is read; parsed components are
        // appended to this same list, which is then returned.
        if (propertyValues.GetCount() == 0)
            throw new ParseException(GetDestinationType());

        State state = State.Undefined;
        // Needed because a timing function may come before any time: for "ease 1s 2s", 1s reaches
        // the time branch in TimingFunction state with no duration yet, so it becomes the duration
        // and 2s the delay.
        bool hasDuration = false;

        foreach (TokenReader propertyToken in tokenList)
        {
            TokenType tokenType = propertyToken.GetTokenType();

            switch (tokenType)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:

                    // Only the first component may be a name, so a leading "none" is the animation
                    // name and a later "none" is the fill mode; any other identifier after the
                    // start throws.
                    if (state == State.Undefined)
                    {
                        propertyValues.Add(new AnimationNameProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.Name;
                    }
                    else if (tokenType == TokenType.KeywordNone)
                    {
                        propertyValues.Add(new AnimationFillModeProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.FillMode;
                    }
                    else
                        throw new ParseException(propertyToken);
                    break;

                case TokenType.ValueS:
                case TokenType.ValueMs:

                    // A time right after the name, or first, is the duration; a time after the
                    // duration or a timing function is the delay. So "1s 2s" and "1s ease 2s"
                    // both give duration 1s, delay 2s.
                    if (state == State.Undefined || state == State.Name)
                    {
                        propertyValues.Add(new AnimationDurationProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.Duration || state == State.TimingFunction)
                    {
                        // From Duration state this is always true; it is false only when a timing
                        // function came first, and then the state stays TimingFunction so the next
                        // time becomes the delay.
                        if (hasDuration)
                        {
                            propertyValues.Add(new AnimationDelayProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                            state = State.Delay;
                        }
                        else
                        {
                            propertyValues.Add(new AnimationDurationProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                            hasDuration = true;
                        }
                    }
                    else
                        throw new ParseException(propertyToken);

                    break;

                case TokenType.Integer:
                case TokenType.KeywordInfinite:

                    // A count may follow anything up to a delay, so a second count, or one after a
                    // direction or fill mode, throws.
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay)
                    {
                        propertyValues.Add(new AnimationIterationCountProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.IterationCount;
                    }
                    else
                        throw new ParseException(propertyToken);
                    break;

                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:

                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        propertyValues.Add(new AnimationDirectionProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.Direction;
                    }
                    else
                        throw new ParseException(propertyToken);
                    break;

                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                case TokenType.KeywordForwards:

                    if (state != State.FillMode)
                    {
                        propertyValues.Add(new AnimationFillModeProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.FillMode;
                    }
                    else
                        throw new ParseException(propertyToken);
                    break;

                case TokenType.KeywordCubicBezier:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordLinear:

                    // A timing function must precede any delay, count or direction; "1s 2s ease"
                    // throws because the state is already Delay.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        propertyValues.Add(new AnimationTimingProperty(GetDestinationType(), new TokenReader[] { propertyToken }));
                        state = State.TimingFunction;
                    }
                    else
                        throw new ParseException(propertyToken);
                    break;

                // Tokens of any other type are skipped and leave the state unchanged.
                default: break;
            }

            // Fill mode is the last component, so any later tokens are neither checked nor added.
            if (state == State.FillMode) break;
        }

        return propertyValues;
    }

    /// <summary>
    /// Supplies one default per longhand: name, fill mode, duration, delay, timing, iteration
    /// count, direction.
    /// </summary>
    protected override CssValueList CreateSubParsers()
    {
        CssValueList values = new CssValueList();
        values.Add(AnimationNameProperty.CreateDefault());
        values.Add(AnimationFillModeProperty.CreateDefault());
        values.Add(AnimationDurationProperty.CreateDefault());
        values.Add(AnimationDelayProperty.CreateDefault());
        values.Add(AnimationTimingProperty.CreateDefault());
        values.Add(AnimationIterationCountProperty.CreateDefault());
        values.Add(AnimationDirectionProperty.CreateDefault());
        return values;
    }

    /// <summary>
    /// Gives a fresh empty instance through the private parameterless constructor.
    /// </summary>
    protected override ValueProperty<CssValueType> CreateInstance()
    {
        return new AnimationShorthandProperty();
    }

    private AnimationShorthandProperty()
    {
    }
}
