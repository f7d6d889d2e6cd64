/*
 * Splits the value tokens of an animation shorthand into separate longhand properties by walking
 * them once with a small state machine. Each token's type picks a longhand, and the current state
 * decides whether that longhand may still appear at this point. ParseProperties appends each
 * accepted token as its own property to the list it is given. CreateDefaultProperties builds the
 * defaults and CreateEmpty returns a parameterless instance. Tokens of other types are skipped
 * without changing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Parser;

#region Animation shorthand

internal partial class AnimationParser : AnimationPropertyBase
{
    internal AnimationParser(CssTokenReader nameToken, IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, nameToken, valueTokens)
    { }

    /// <summary>
    /// Parameterless constructor, used by CreateEmpty.
    /// </summary>
    private AnimationParser()
    { }

    /// <summary>
    /// Returns the same list it receives, with one property added per accepted token. State records
    /// the last longhand added, and a token whose longhand is not allowed after that state raises
    /// UrlParseException.
    /// </summary>
    protected override PropertyList2 ParseProperties(IList<CssTokenReader> tokens, PropertyList2 properties)
    {
        // An empty incoming list is refused before any token is examined.
        if (properties.Count() == 0)
        {
            throw new UrlParseException(GetNameToken());
        }

        var state = State.Undefined;
        // Duration and delay share the same time token types, so this flag tells the first time
        // value (duration) apart from a later one (delay).
        var hasDuration = false;

        foreach (var token in tokens)
        {
            var tokenType = token.GetTokenType();

            switch (tokenType)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    {
                        // The first identifier or none becomes the animation name. A later none
                        // becomes the fill mode, and a later plain identifier is an error.
                        // Example: "spin none" gives name spin, then fill mode none.
                        if (state == State.Undefined)
                        {
                            properties.Add(new CssAnimationNameProperty(GetNameToken(), new[] { token }));
                            state = State.Name;
                        }
                        else if (tokenType == TokenType.KeywordNone)
                        {
                            properties.Add(new FillModeProperty(GetNameToken(), new[] { token }));
                            state = State.FillMode;
                        }
                        else
                        {
                            throw new UrlParseException(token);
                        }
                    }
                    break;

                case TokenType.ValueS:
                case TokenType.ValueMs:
                    {
                        // A time at the start or after the name is the duration. After a timing
                        // function it is the delay if a duration was already seen. Otherwise it
                        // becomes the duration and the state stays TimingFunction, so the next
                        // time is read as the delay. Example: "ease 2s 1s" gives duration 2s, then
                        // delay 1s.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                                {
                                    properties.Add(new DurationProperty(GetNameToken(), new[] { token }));
                                    state = State.Duration;
                                    hasDuration = true;
                                }
                                break;
                            case State.TimingFunction:
                                {
                                    if (hasDuration)
                                    {
                                        properties.Add(new AnimationDelayProperty(GetNameToken(), new[] { token }));
                                        state = State.Delay;
                                    }
                                    else
                                    {
                                        properties.Add(new DurationProperty(GetNameToken(), new[] { token }));
                                        hasDuration = true;
                                    }
                                }
                                break;
                            // A time directly after the duration is rejected here, so "1s 2s"
                            // throws, and a delay is accepted only with a timing function between
                            // it and the duration.
                            default:
                                throw new UrlParseException(token);
                        }
                    }
                    break;

                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    {
                        // An iteration count may follow anything up to the delay; a second count,
                        // or one after the direction, is rejected.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                                {
                                    properties.Add(new IterationCountProperty(GetNameToken(), new[] { token }));
                                    state = State.IterationCount;
                                }
                                break;
                            default:
                                throw new UrlParseException(token);
                        }
                    }
                    break;

                case TokenType.KeywordNormal:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternateReverse:
                    {
                        // A direction may come anywhere before it, including right after the
                        // iteration count, but never twice.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                            case State.IterationCount:
                                {
                                    properties.Add(new AnimationDirectionProperty(GetNameToken(), new[] { token }));
                                    state = State.Direction;
                                }
                                break;
                            default:
                                throw new UrlParseException(token);
                        }
                    }
                    break;

                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    {
                        // A timing function is accepted only up to the duration; after a delay,
                        // count or direction it is rejected.
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                                {
                                    properties.Add(new TimingFunctionProperty(GetNameToken(), new[] { token }));
                                    state = State.TimingFunction;
                                }
                                break;
                            default:
                                throw new UrlParseException(token);
                        }
                    }
                    break;

                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    {
                        switch (state)
                        {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                            case State.IterationCount:
                            case State.Direction:
                                {
                                    properties.Add(new FillModeProperty(GetNameToken(), new[] { token }));
                                    state = State.FillMode;
                                }
                                break;
                            default:
                                throw new UrlParseException(token);
                        }
                    }
                    break;

                // Any other token type is skipped and leaves the state unchanged.
                default:
                    break;
            }

            // Fill mode ends the scan: tokens after it are never examined, so they add no
            // properties and raise no errors.
            if (state == State.FillMode)
            {
                break;
            }
        }

        return properties;
    }

    /// <summary>
    /// Builds one default for each of the seven longhands that ParseProperties can produce.
    /// </summary>
    protected override PropertyList2 CreateDefaultProperties()
    {
        return new PropertyList2
        {
            CssAnimationNameProperty.CreateDefault(),
            FillModeProperty.CreateDefault(),
            DurationProperty.CreateDefault(),
            AnimationDelayProperty.CreateDefaultAnimationDelay(),
            TimingFunctionProperty.CreateDefault(),
            IterationCountProperty.CreateDefault(),
            AnimationDirectionProperty.Default(),
        };
    }

    /// <summary>
    /// Returns a fresh instance built with the parameterless constructor.
    /// </summary>
    protected override TypedCssProperty<CssNode> CreateEmpty()
    {
        return new AnimationParser();
    }
}

#endregion Animation shorthand
