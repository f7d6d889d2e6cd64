/*
 * Splits the terms of an animation value into typed parts with a small state machine. Each
 * recognised token kind adds one part to the list passed in and moves the state forward. A token
 * kind seen in a state that doesn't allow it throws CssValueException. A fill-mode token ends
 * parsing at once, and token kinds that aren't listed are skipped. CreateDefaultParts supplies
 * seven default parts, and the parameterless Parse builds an empty instance through the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

partial class AnimationProperty
    : AnimationPropertyBase
{
    internal AnimationProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.Animation, term, terms)
    {
    }

    /// <summary>
    /// Called by the parameterless Parse to create an instance with no terms.
    /// </summary>
    AnimationProperty()
    {
    }

    protected override AnimationPartList Parse(IList<CssTerm> terms, AnimationPartList parts)
    {
        // Fails before reading any term when this call on the caller's list returns 0. The
        // exception is built from ikh() rather than from a term.
        if (parts.__n4b227777d4dd1fc61c6f884f() == 0)
        {
            throw new CssValueException(ikh());
        }

        // state holds the kind of the last part taken and decides which kinds may still follow.
        // hasDuration tells a first time value apart from a second one.
        var state = State.Undefined;
        var hasDuration = false;

        foreach (var term in terms)
        {
            var type = term.wha();
            switch (type)
            {
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction is allowed in every listed state except Direction itself, so a
                    // second direction keyword throws.
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        parts.Add(new DirectionAnimationPart(ikh(), new CssTerm[] { term }));
                        state = State.Direction;
                        continue;
                    }

                    throw new CssValueException(term);
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    if (state == State.Undefined || state == State.Name)
                    {
                        parts.Add(new DurationAnimationPart(ikh(), new CssTerm[] { term }));
                        state = State.Duration;
                        hasDuration = true;
                        continue;
                    }
                    else if (state == State.Duration || state == State.TimingFunction)
                    {
                        if (hasDuration)
                        {
                            parts.Add(new DelayAnimationPart(ikh(), new CssTerm[] { term }));
                            state = State.Delay;
                        }
                        else
                        {
                            parts.Add(new DurationAnimationPart(ikh(), new CssTerm[] { term }));
                            hasDuration = true;
                        }
                        continue;
                    }

                    // A time value after a delay, an iteration count or a direction throws.
                    throw new CssValueException(term);
                case TokenType.KeywordInfinite:
                case TokenType.Integer:
                    // An iteration count may follow anything except another count or a direction.
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay)
                    {
                        parts.Add(new IterationCountAnimationPart(ikh(), new CssTerm[] { term }));
                        state = State.IterationCount;
                        continue;
                    }

                    throw new CssValueException(term);
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted once, and only before any delay, count or
                    // direction.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        parts.Add(new TimingFunctionAnimationPart(ikh(), new CssTerm[] { term }));
                        state = State.TimingFunction;
                        continue;
                    }

                    throw new CssValueException(term);
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    // A fill mode ends the parse: the part is added and any remaining terms are
                    // ignored.
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay || state == State.IterationCount || state == State.Direction)
                    {
                        parts.Add(new FillModeAnimationPart(ikh(), new CssTerm[] { term }));
                        return parts;
                    }

                    throw new CssValueException(term);
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    if (state == State.Undefined)
                    {
                        parts.Add(new NameAnimationPart(ikh(), new CssTerm[] { term }));
                        state = State.Name;
                        continue;
                    }
                    else if (type == TokenType.KeywordNone)
                    {
                        parts.Add(new FillModeAnimationPart(ikh(), new CssTerm[] { term }));
                        return parts;
                    }

                    throw new CssValueException(term);
                // Token kinds not listed are skipped without changing the state.
                default:
                    break;
            }
        }

        return parts;
    }

    /// <summary>
    /// Returns one part of each kind, each from its part class's static factory, in this order:
    /// name, fill mode, duration, delay, timing function, iteration count, direction.
    /// </summary>
    protected override AnimationPartList CreateDefaultParts()
    {
        return new AnimationPartList
        {
            NameAnimationPart.afot(),
            FillModeAnimationPart.aixl(),
            DurationAnimationPart.alrr(),
            DelayAnimationPart.aoct(),
            TimingFunctionAnimationPart.kxw(),
            IterationCountAnimationPart.aduj(),
            DirectionAnimationPart.ung(),
        };
    }

    protected override PropertyBase<AnimationValue> Parse()
    {
        return new AnimationProperty();
    }
}
