/*
 * Splits the animation shorthand's tokens into sub-properties by walking them once with a small
 * state machine. Each token's type picks the sub-property it fills, and the state records the last
 * part filled, so a token that comes after a part meant to follow it is rejected. ParseAnimation
 * appends one new sub-property object per accepted token to the list it is given.
 * CreateSubProperties builds a list holding the seven defaults, and CreateEmpty supplies a bare
 * instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal partial class AnimationProperty : PropertyBuilderBase
{
    internal AnimationProperty(CssTerm fromValue, IList<CssTerm> values) : base(PropertyType.Animation, fromValue, values)
    {
    }

    private AnimationProperty()
    {
    }

    /// <summary>
    /// The incoming properties list must already hold at least one entry; otherwise the shorthand's
    /// own token is reported as the parse error.
    /// </summary>
    protected override PropertyList ParseAnimation(IList<CssTerm> values, PropertyList properties)
    {
        State currentState;
        if (properties.Count == 0)
        {
            throw new CssParseException(this.FromValue);
        }
        // The state never moves back to an earlier part. Each case below lists which states may
        // come before it and throws at the token otherwise.
        currentState = State.Undefined;
        // Kept apart from the state because a timing function may come before the duration, which
        // leaves the state at TimingFunction while no duration has been read yet.
        bool hasDuration = false;
        foreach (CssTerm token in values)
        {
            switch (token.Type)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first token can become the name, so in 'none 2s' the 'none' is the
                    // name. After that, a bare 'none' is taken as the fill mode, and any other
                    // identifier throws.
                    if (currentState == State.Undefined)
                    {
                        properties.Add(new AnimationNameProperty(this.FromValue, new CssTerm[] { token }));
                        currentState = State.Name;
                    }
                    else
                    {
                        if (token.Type != TokenType.KeywordNone)
                        {
                            throw new CssParseException(token);
                        }
                        properties.Add(new AnimationFillModeProperty(this.FromValue, new CssTerm[] { token }));
                        currentState = State.FillMode;
                    }
                    break;

                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // A time value at the start, or right after the name, is always the duration;
                    // in '2s ease 1s' that is the '2s'.
                    if ((currentState == State.Undefined) || (currentState == State.Name))
                    {
                        properties.Add(new AnimationDurationProperty(this.FromValue, new CssTerm[] { token }));
                        currentState = State.Duration;
                        hasDuration = true;
                    }
                    else
                    {
                        // Later time values are allowed only right after a duration or a timing
                        // function. In 'ease 2s 1s' the state is TimingFunction at '2s' and no
                        // duration has been read, so '2s' becomes the duration and the state stays
                        // the same; '1s' then becomes the delay.
                        if (currentState != State.Duration && currentState != State.TimingFunction)
                        {
                            throw new CssParseException(token);
                        }
                        if (hasDuration)
                        {
                            properties.Add(new AnimationDelayProperty(this.FromValue, new CssTerm[] { token }));
                            currentState = State.Delay;
                        }
                        else
                        {
                            properties.Add(new AnimationDurationProperty(this.FromValue, new CssTerm[] { token }));
                            hasDuration = true;
                        }
                    }
                    break;

                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted only at the start, after the name or after a
                    // duration, so 'ease linear' throws at 'linear'.
                    if ((currentState != State.Undefined) && (currentState != State.Name) && (currentState != State.Duration))
                    {
                        throw new CssParseException(token);
                    }
                    properties.Add(new AnimationTimingFunctionProperty(this.FromValue, new CssTerm[] { token }));
                    currentState = State.TimingFunction;
                    break;

                // Integers and 'infinite' set the iteration count. They are refused once another
                // iteration count, a direction or a fill mode has been read.
                case TokenType.KeywordInfinite:
                case TokenType.Integer:
                    if ((currentState != State.Undefined) && (currentState != State.Name) && (currentState != State.Duration)
                        && (currentState != State.TimingFunction) && (currentState != State.Delay))
                    {
                        throw new CssParseException(token);
                    }
                    properties.Add(new AnimationIterationCountProperty(this.FromValue, new CssTerm[] { token }));
                    currentState = State.IterationCount;
                    break;

                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // Direction keywords are refused after an earlier direction or after a fill
                    // mode.
                    if ((currentState != State.Undefined) && (currentState != State.Name) && (currentState != State.Duration)
                        && (currentState != State.TimingFunction) && (currentState != State.Delay) && (currentState != State.IterationCount))
                    {
                        throw new CssParseException(token);
                    }
                    properties.Add(new AnimationDirectionProperty(this.FromValue, new CssTerm[] { token }));
                    currentState = State.Direction;
                    break;

                case TokenType.KeywordBoth:
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                    if ((currentState != State.Undefined) && (currentState != State.Name) && (currentState != State.Duration)
                        && (currentState != State.TimingFunction) && (currentState != State.Delay) && (currentState != State.IterationCount)
                        && (currentState != State.Direction))
                    {
                        throw new CssParseException(token);
                    }
                    properties.Add(new AnimationFillModeProperty(this.FromValue, new CssTerm[] { token }));
                    currentState = State.FillMode;
                    break;
            }
            // Reaching the fill mode ends the walk, so any tokens after it are ignored rather than
            // checked. Token types with no case above are also passed over without changing the
            // state.
            if (currentState == State.FillMode)
            {
                break;
            }
        }
        return properties;
    }

    /// <summary>
    /// Returns a new list on each call, holding the seven sub-property defaults in the order they
    /// are added below.
    /// </summary>
    protected override PropertyList CreateSubProperties()
    {
        PropertyList properties = new PropertyList();
        properties.Add(AnimationNameProperty.CreateDefault());
        properties.Add(AnimationFillModeProperty.CreateDefault());
        properties.Add(AnimationDurationProperty.CreateDefault());
        properties.Add(AnimationDelayProperty.CreateDefault());
        properties.Add(AnimationTimingFunctionProperty.CreateDefault());
        properties.Add(AnimationIterationCountProperty.CreateDefault());
        properties.Add(AnimationDirectionProperty.CreateDefault());
        return properties;
    }

    protected override ValuePropertyBase<PropertyBuilderItem> CreateEmpty()
    {
        return new AnimationProperty();
    }
}
