/*
 * Splits the value tokens of an animation shorthand into one declaration per part.
 * ParseAnimationProperties walks the tokens in order, and each token's type picks a declaration. A
 * state value remembers the last part filled, so a token is accepted only where its part may still
 * come; a token out of that order throws CssParseException. GetDefaultValues supplies the initial
 * value of each of the seven declarations, and CreateParser returns a fresh instance through the
 * private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationPropertyParser : ShorthandProperty
{
    /// <summary>
    /// Passes PropertyType.Animation together with the property name and its raw value tokens to
    /// the shorthand base.
    /// </summary>
    internal AnimationPropertyParser(CssValue3 name, IList<CssValue3> values) : base(PropertyType.Animation, name, values) { }

    private AnimationPropertyParser() { }

    ///Name             Duration Timing Delay IterationCount Direction FillMode
    protected override PropertyList ParseAnimationProperties(IList<CssValue3> values, PropertyList properties)
    {
        // The incoming list must already hold at least one entry; an empty list throws with the
        // property token.
        if (properties.GetCount() == 0)
        {
            throw new CssParseException(GetPropertyToken());
        }

        // Each case below accepts its token only while this state is at an earlier part, then
        // advances it.
        State state = State.Undefined;
        // A time value is a duration the first time and a delay the second time, and this flag
        // tells the two apart.
        bool hasDuration = false;
        foreach (CssValue3 token in values)
        {
            TokenType type = token.GetTokenType();
            // There is no default case, so a token of any other type is skipped without changing
            // state.
            switch (type)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // An identifier or none seen before anything else becomes a TimingDeclaration
                    // and moves the state to Name.
                    if (state == State.Undefined)
                    {
                        properties.Add(new TimingDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.Name;
                    }
                    else if (type == TokenType.KeywordNone)
                    {
                        // A later none is read as a fill mode, which also ends the loop; any other
                        // later identifier throws.
                        properties.Add(new FillModeDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.FillMode;
                    }
                    else throw new CssParseException(token);
                    break;

                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // For "fade 2s 1s", 2s arrives at state Name, becomes the duration and sets
                    // the flag.
                    if (state == State.Undefined || state == State.Name)
                    {
                        properties.Add(new AnimationDurationProperty(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.Duration || state == State.TimingFunction)
                    {
                        // Continuing "fade 2s 1s", 1s arrives at Duration with the flag set and
                        // becomes the delay.
                        if (hasDuration)
                        {
                            properties.Add(new DelayDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                            state = State.Delay;
                        }
                        else
                        {
                            // Reached for "ease 2s": ease set TimingFunction without a duration,
                            // so 2s is the duration and the state stays put, letting a later 1s
                            // become the delay.
                            properties.Add(new AnimationDurationProperty(GetPropertyToken(), new CssValue3[] { token }));
                            hasDuration = true;
                        }
                    }
                    else throw new CssParseException(token);
                    break;

                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // Timing keywords are accepted only before any delay, so "2s 1s ease" throws.
                    if (state == State.Undefined
                        || state == State.Name
                        || state == State.Duration)
                    {
                        properties.Add(new TimingFunctionDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.TimingFunction;
                    }
                    else throw new CssParseException(token);
                    break;

                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // A second iteration count, or one after a direction, throws because the state
                    // has already passed Delay.
                    if (state == State.Undefined
                        || state == State.Name
                        || state == State.Duration
                        || state == State.TimingFunction
                        || state == State.Delay)
                    {
                        properties.Add(new IterationCountDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.IterationCount;
                    }
                    else throw new CssParseException(token);
                    break;

                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction may follow any part up to the iteration count, but never a fill
                    // mode.
                    if (state == State.Undefined
                        || state == State.Name
                        || state == State.Duration
                        || state == State.TimingFunction
                        || state == State.Delay
                        || state == State.IterationCount)
                    {
                        properties.Add(new DirectionDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.Direction;
                    }
                    else throw new CssParseException(token);
                    break;

                case TokenType.KeywordBoth:
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                    // A fill mode is accepted after every other part, since it is the last part of
                    // the shorthand.
                    if (state == State.Undefined
                        || state == State.Name
                        || state == State.Duration
                        || state == State.TimingFunction
                        || state == State.Delay
                        || state == State.IterationCount
                        || state == State.Direction)
                    {
                        properties.Add(new FillModeDeclaration(GetPropertyToken(), new CssValue3[] { token }));
                        state = State.FillMode;
                    }
                    else throw new CssParseException(token);
                    break;
            }

            // Once a fill mode is stored the loop ends, so any tokens after it are neither parsed
            // nor rejected.
            if (state == State.FillMode)
            {
                break;
            }
        }
        // Returns the caller's list with the parsed declarations appended after its existing
        // entries.
        return properties;
    }

    protected override PropertyList GetDefaultValues()
    {
        // Builds a new list each time, holding the initial value of all seven declarations in a
        // fixed order.
        PropertyList properties = new PropertyList();
        properties.Add(TimingDeclaration.InitialValue());
        properties.Add(FillModeDeclaration.InitialValue());
        properties.Add(AnimationDurationProperty.InitialValue());
        properties.Add(DelayDeclaration.InitialValue());
        properties.Add(TimingFunctionDeclaration.InitialValue());
        properties.Add(IterationCountDeclaration.InitialValue());
        properties.Add(DirectionDeclaration.InitialValue());
        return properties;
    }

    protected override PropertyBase<FontValueType> CreateParser()
    {
        // Uses the private parameterless constructor, so the new parser has no name or value
        // tokens of its own.
        return new AnimationPropertyParser();
    }
}
