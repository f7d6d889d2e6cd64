/*
 * Splits the terms of an animation shorthand into separate items for name, duration, timing
 * function, delay, iteration count, direction and fill mode, and supplies a default item for each.
 * ParseAnimations reads the terms once, in order, using a small state machine. Each kind of token
 * is accepted only while the state has not yet passed its slot. An accepted token adds one item
 * and moves the state forward, and a token that arrives out of order throws CssParseException.
 * CreateDefaultComponents and CreateDefaultInstance are overrides that supply a full default
 * component set and an empty instance.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class CssAnimationProperty : CssListProperty
{
    internal CssAnimationProperty(TokenReader name, IList<TokenReader> terms)
        : base(PropertyType.Animation, name, terms)
    {
    }

    private CssAnimationProperty()
    {
    }

    /// <summary>
    /// Items are appended to the list passed in, and that same list is returned. Token types that
    /// the switch does not name add nothing and leave the state unchanged.
    /// </summary>
    protected override CssComponentList ParseAnimations(IList<TokenReader> terms, CssComponentList properties)
    {
        // Rejects the call before any term is read when this check on properties yields zero.
        if (properties.__n4b227777d4dd1fc61c6f884f() == 0)
        {
            throw new CssParseException(ipi());
        }

        // The state only moves forward through Name, Duration, TimingFunction, Delay,
        // IterationCount, Direction and FillMode. The one exception is that a duration may still
        // follow a timing function, and hasDuration tracks whether that has happened.
        var state = State.Undefined;
        var hasDuration = false;
        TokenReader current;
        TokenType type;

        using (IEnumerator<TokenReader> enumerator = terms.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                current = enumerator.Current;
                type = current.wlx();
                switch (type)
                {
                    case TokenType.Ident:
                    case TokenType.KeywordNone:
                        // An identifier or none is taken as the animation name only when it is the
                        // first term. A later none is read as a fill mode, which ends the loop,
                        // and any later identifier throws.
                        if (state == State.Undefined)
                        {
                            properties.Add(new AnimationNameItem(ipi(), new TokenReader[] { current }));
                            state = State.Name;
                        }
                        else if (type == TokenType.KeywordNone)
                        {
                            properties.Add(new AnimationFillModeItem(ipi(), new TokenReader[] { current }));
                            state = State.FillMode;
                        }
                        else
                        {
                            throw new CssParseException(current);
                        }

                        break;
                    case TokenType.ValueS:
                    case TokenType.ValueMs:
                        // A time at the start or after the name becomes the duration. A second
                        // time straight after the duration throws, because Duration is not listed
                        // here; a delay is taken only after a timing function. Example: ease 2s 1s
                        // gives a timing item, then duration 2s with the state staying
                        // TimingFunction, then delay 1s.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                                properties.Add(new AnimationDurationItem(ipi(), new TokenReader[] { current }));
                                state = State.Duration;
                                hasDuration = true;
                                break;
                            case State.TimingFunction:
                                if (hasDuration)
                                {
                                    properties.Add(new AnimationDelayItem(ipi(), new TokenReader[] { current }));
                                    state = State.Delay;
                                }
                                else
                                {
                                    properties.Add(new AnimationDurationItem(ipi(), new TokenReader[] { current }));
                                    hasDuration = true;
                                }
                                break;
                            default:
                                throw new CssParseException(current);
                        }

                        break;
                    case TokenType.KeywordLinear:
                    case TokenType.KeywordEase:
                    case TokenType.KeywordEaseIn:
                    case TokenType.KeywordEaseOut:
                    case TokenType.KeywordEaseInOut:
                    case TokenType.KeywordCubicBezier:
                        // A timing function is accepted at most once, and only before any delay,
                        // iteration count, direction or fill mode.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                                properties.Add(new AnimationTimingItem(ipi(), new TokenReader[] { current }));
                                state = State.TimingFunction;
                                break;
                            default:
                                throw new CssParseException(current);
                        }

                        break;
                    case TokenType.Integer:
                    case TokenType.KeywordInfinite:
                        // An iteration count may follow any earlier component, but not another
                        // iteration count, a direction or a fill mode.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                                properties.Add(new AnimationIterationItem(ipi(), new TokenReader[] { current }));
                                state = State.IterationCount;
                                break;
                            default:
                                throw new CssParseException(current);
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
                                properties.Add(new AnimationDirectionItem(ipi(), new TokenReader[] { current }));
                                state = State.Direction;
                                break;
                            default:
                                throw new CssParseException(current);
                        }

                        break;
                    case TokenType.KeywordForwards:
                    case TokenType.KeywordBackwards:
                    case TokenType.KeywordBoth:
                        // A fill mode may follow every earlier component, and it is always the
                        // last item taken.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                            case State.IterationCount:
                            case State.Direction:
                                properties.Add(new AnimationFillModeItem(ipi(), new TokenReader[] { current }));
                                state = State.FillMode;
                                break;
                            default:
                                throw new CssParseException(current);
                        }

                        break;
                }

                // Parsing stops once a fill mode has been added, so later terms are neither stored
                // nor checked. For slide 2s forwards 3s, the 3s is ignored.
                if (state == State.FillMode)
                {
                    break;
                }
            }
        }

        return properties;
    }

    /// <summary>
    /// Adds one default item per component, in the order name, fill mode, duration, delay, timing,
    /// iteration, direction.
    /// </summary>
    protected override CssComponentList CreateDefaultComponents()
    {
        var collection = new CssComponentList();
        collection.Add(AnimationNameItem.aftv());
        collection.Add(AnimationFillModeItem.ajcp());
        collection.Add(AnimationDurationItem.alwv());
        collection.Add(AnimationDelayItem.aohx());
        collection.Add(AnimationTimingItem.lcp());
        collection.Add(AnimationIterationItem.adzn());
        collection.Add(AnimationDirectionItem.usf());
        return collection;
    }

    protected override CssPropertyBase<CssAnimationValue> CreateDefaultInstance()
    {
        return new CssAnimationProperty();
    }
}
