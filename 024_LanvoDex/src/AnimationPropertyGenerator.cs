/*
 * Parses the tokens of an animation shorthand into separate animation sub-properties and supplies
 * their defaults. ParseAnimations walks the tokens once and keeps a State value that records the
 * last kind of value it accepted. Each kind is accepted only while that state sits at an earlier
 * position, so values must come in the order name, duration, timing function, delay, iteration
 * count, direction, fill mode, and any of them may be left out. DefaultAnimations gives a full set
 * of defaults, and CreateInstance gives a blank instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationPropertyGenerator : ListPropertyBase
{
    /// <summary>
    /// Positions in the shorthand, listed in the order the parser requires; Undefined means no
    /// value has been accepted yet.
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
    internal AnimationPropertyGenerator(TokenReader owner, IList<TokenReader> children)
        : base(PropertyType.Animation, owner, children)
    {
    }
    private AnimationPropertyGenerator()
    {
    }
    protected override DeclarationList ParseAnimations(IList<TokenReader> values, DeclarationList property)
    {
        // The list passed in must already hold at least one entry, or the declaration is rejected
        // with an exception built from this.Select().
        if (property.Count() == 0)
        {
            throw new CssParseException(this.Select());
        }
        var state = AnimationPropertyGenerator.State.Undefined;
        // A token type that matches no case falls through without changing state, so it is skipped
        // without error.
        foreach (TokenReader current in values)
        {
            switch (current.GetTokenType())
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // An identifier counts as the name only when it is the first value; later on,
                    // only the none keyword is accepted there and it becomes the fill mode, so
                    // "spin none" sets fill mode none and ends parsing.
                    if (State.Undefined == state)
                    {
                        property.Add(new AnimationNameProperty(this.Select(), new TokenReader[]
                        {
                            current
                        }));
                        state = AnimationPropertyGenerator.State.Name;
                    }
                    else
                    {
                        if (current.GetTokenType() != TokenType.KeywordNone)
                        {
                            throw new CssParseException(current);
                        }
                        property.Add(new AnimationFillModeProperty(this.Select(), new TokenReader[]
                        {
                            current
                        }));
                        state = AnimationPropertyGenerator.State.FillMode;
                    }
                    break;
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // The first time value is the duration. A second one is the delay, and it is
                    // accepted straight after the duration or a timing function, so both
                    // "spin 2s ease 1s" and "spin 2s 1s" parse.
                    if (State.Undefined == state || State.Name == state)
                    {
                        property.Add(new AnimationDurationProperty(this.Select(), new TokenReader[]
                        {
                            current
                        }));
                        state = AnimationPropertyGenerator.State.Duration;
                    }
                    else
                    {
                        // A timing function may come before any time value, so "ease 2s" arrives
                        // here in state TimingFunction and makes 2s a delay, with no duration
                        // recorded.
                        if (State.Duration != state && State.TimingFunction != state)
                        {
                            throw new CssParseException(current);
                        }
                        property.Add(new AnimationDelayProperty(this.Select(), new TokenReader[]
                        {
                            current
                        }));
                        state = AnimationPropertyGenerator.State.Delay;
                    }
                    break;
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordLinear:
                case TokenType.KeywordCubicBezier:
                    // A timing function is refused after a delay or any later value; a second
                    // timing function is also refused, because TimingFunction is not in the
                    // allowed set.
                    if (State.Undefined != state && State.Name != state && State.Duration != state)
                    {
                        throw new CssParseException(current);
                    }
                    property.Add(new AnimationTimingFunctionProperty(this.Select(), new TokenReader[]
                    {
                        current
                    }));
                    state = AnimationPropertyGenerator.State.TimingFunction;
                    break;
                case TokenType.KeywordInfinite:
                case TokenType.Integer:
                    // An iteration count is still accepted after a delay; a second count throws,
                    // because IterationCount is excluded from its own allowed states.
                    if (State.Undefined != state && State.Name != state && State.Duration != state
                        && State.TimingFunction != state && State.Delay != state)
                    {
                        throw new CssParseException(current);
                    }
                    property.Add(new AnimationIterationCountProperty(this.Select(), new TokenReader[]
                    {
                        current
                    }));
                    state = AnimationPropertyGenerator.State.IterationCount;
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    if (State.Undefined != state && State.Name != state && State.Duration != state
                        && State.TimingFunction != state && State.Delay != state && State.IterationCount != state)
                    {
                        throw new CssParseException(current);
                    }
                    property.Add(new AnimationDirectionProperty(this.Select(), new TokenReader[]
                    {
                        current
                    }));
                    state = AnimationPropertyGenerator.State.Direction;
                    break;
                case TokenType.KeywordBoth:
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                    if (State.Undefined != state && State.Name != state && State.Duration != state
                        && State.TimingFunction != state && State.Delay != state && State.IterationCount != state
                        && State.Direction != state)
                    {
                        throw new CssParseException(current);
                    }
                    property.Add(new AnimationFillModeProperty(this.Select(), new TokenReader[]
                    {
                        current
                    }));
                    state = AnimationPropertyGenerator.State.FillMode;
                    break;
            }
            // Reaching FillMode ends the loop, so any later tokens are ignored; for "spin 2s ease
            // 1s 3 alternate forwards" the state runs Name, Duration, TimingFunction, Delay,
            // IterationCount, Direction, FillMode and then stops.
            if (AnimationPropertyGenerator.State.FillMode == state)
            {
                break;
            }
        }
        // Returns the same list it was given, with one entry appended for each accepted token.
        return property;
    }
    protected override DeclarationList DefaultAnimations()
    {
        // Builds a fresh list with one default per sub-property; duration comes from Initial()
        // rather than CreateDefault().
        DeclarationList defaults = new DeclarationList();
        defaults.Add(AnimationNameProperty.CreateDefault());
        defaults.Add(AnimationFillModeProperty.CreateDefault());
        defaults.Add(AnimationDurationProperty.Initial());
        defaults.Add(AnimationDelayProperty.CreateDefault());
        defaults.Add(AnimationTimingFunctionProperty.CreateDefault());
        defaults.Add(AnimationIterationCountProperty.CreateDefault());
        defaults.Add(AnimationDirectionProperty.CreateDefault());
        return defaults;
    }
    protected override TypedProperty<CommaSeparatedList> CreateInstance()
    {
        // Uses the private constructor, which runs the base class's parameterless constructor
        // instead of passing a property type and tokens.
        return new AnimationPropertyGenerator();
    }
}
