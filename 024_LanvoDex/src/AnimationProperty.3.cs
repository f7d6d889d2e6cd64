/*
 * Parses the animation shorthand by walking its tokens once through a state machine whose states
 * run in the order name, duration, timing function, delay, iteration count, direction and fill
 * mode. Each accepted token is wrapped, together with the property token, in a one-token sub-value
 * that is appended to the caller's result list. A token that arrives in a state that no longer
 * allows it throws InvalidValueException. GetDefaultValues builds one default per sub-value, and
 * CreateDefault returns an empty instance of the parser.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationProperty : CssPropertyParser {
    /// <summary>
    /// Tags the parser as PropertyType.Animation and hands the property token and its raw values to
    /// the base class.
    /// </summary>
    internal AnimationProperty(ComponentValue property, IList<ComponentValue> values) : base(PropertyType.Animation, property, values) { }
    /// <summary>
    /// Parameterless constructor, reached through CreateDefault below.
    /// </summary>
    private AnimationProperty() { }
    protected override ComponentValueList ParseAnimations(IList<ComponentValue> values, ComponentValueList result) {
        // The result list must already hold at least one entry when parsing starts; an empty list
        // is reported against the property token rather than against any value token.
        if (result.GetCount() == 0) throw new InvalidValueException(GetPropertyToken());
        // The state records the latest sub-value accepted, and every accepted token moves it to
        // the same state or a later one.
        State state = State.Undefined;
        // The first time value is the duration and the next one is the delay, even when a timing
        // function sits between them, so "ease 2s 1s" yields a duration of 2s and a delay of 1s.
        bool hasDuration = false;
        var token = default(ComponentValue);
        var enumerator = values.GetEnumerator();
        TokenType tokenType;
        try {
            // Reaching FillMode ends the loop, so any tokens after the fill mode are left unread.
            while (state != State.FillMode && enumerator.MoveNext()) {
                token = enumerator.Current;
                switch ((tokenType = token.GetTokenType())) {
                    case TokenType.KeywordLinear:
                    case TokenType.KeywordEase:
                    case TokenType.KeywordEaseIn:
                    case TokenType.KeywordEaseOut:
                    case TokenType.KeywordEaseInOut:
                    case TokenType.KeywordCubicBezier:
                        switch (state) {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration: {
                                // Timing keywords are accepted only before any delay or iteration
                                // count. For cubic-bezier, only the keyword token itself is
                                // wrapped here.
                                result.Add(new TimingFunctionValue(GetPropertyToken(), new[] { token }));
                                state = State.TimingFunction;
                                continue;
                            }
                            default:
                                throw new InvalidValueException(token);
                        }
                    case TokenType.Integer:
                    case TokenType.KeywordInfinite:
                        switch (state) {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay: {
                                // Integers and "infinite" become the iteration count, which must
                                // come before direction and fill mode; a second count throws.
                                result.Add(new IterationCountValue(GetPropertyToken(), new[] { token }));
                                state = State.IterationCount;
                                continue;
                            }
                            default:
                                throw new InvalidValueException(token);
                        }
                    case TokenType.ValueMs:
                    case TokenType.ValueS:
                        switch (state) {
                            case State.Undefined:
                            case State.Name: {
                                result.Add(new AnimationDurationProperty(GetPropertyToken(), new[] { token }));
                                state = State.Duration;
                                hasDuration = true;
                                continue;
                            }
                            case State.Duration:
                            case State.TimingFunction: {
                                // In the Duration state hasDuration is always true, so "2s 1s"
                                // makes 1s the delay. In the TimingFunction state this flag
                                // decides whether the token is the duration or the delay.
                                if (hasDuration) {
                                    result.Add(new DelayValue(GetPropertyToken(), new[] { token }));
                                    state = State.Delay;
                                } else {
                                    result.Add(new AnimationDurationProperty(GetPropertyToken(), new[] { token }));
                                    hasDuration = true;
                                }
                                continue;
                            }
                            // A time value after a delay, count, direction or fill mode has no
                            // slot left and throws.
                            default:
                                throw new InvalidValueException(token);
                        }
                    case TokenType.KeywordNormal:
                    case TokenType.KeywordReverse:
                    case TokenType.KeywordAlternate:
                    case TokenType.KeywordAlternateReverse:
                        switch (state) {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                            case State.IterationCount: {
                                // Direction keywords are accepted from any state up to and
                                // including the iteration count.
                                result.Add(new DirectionValue(GetPropertyToken(), new[] { token }));
                                state = State.Direction;
                                continue;
                            }
                            default:
                                throw new InvalidValueException(token);
                        }
                    case TokenType.KeywordNone:
                    case TokenType.Ident: {
                        switch (state) {
                            // An identifier or "none" is read as the animation name only when it
                            // is the first recognised token. Later, a plain identifier throws,
                            // while "none" is taken as the fill mode and ends parsing.
                            case State.Undefined: {
                                result.Add(new AnimationNameValue(GetPropertyToken(), new[] { token }));
                                state = State.Name;
                                continue;
                            }
                            default:
                                if (tokenType != TokenType.KeywordNone) throw new InvalidValueException(token);
                                result.Add(new FillModeValue(GetPropertyToken(), new[] { token }));
                                state = State.FillMode;
                                continue;
                        }
                    }
                    case TokenType.KeywordBoth:
                    case TokenType.KeywordForwards:
                    case TokenType.KeywordBackwards: {
                        switch (state) {
                            case State.Undefined:
                            case State.Name:
                            case State.Duration:
                            case State.TimingFunction:
                            case State.Delay:
                            case State.IterationCount:
                            case State.Direction: {
                                // Fill-mode keywords are accepted from any state and always end
                                // the loop.
                                result.Add(new FillModeValue(GetPropertyToken(), new[] { token }));
                                state = State.FillMode;
                                continue;
                            }
                            default:
                                throw new InvalidValueException(token);
                        }
                    }
                    // Token types not listed above are skipped without changing the state.
                    default:
                        continue;
                }
            }
        } finally {
            // Disposes the enumerator even when an InvalidValueException leaves the loop early.
            if (enumerator != null) enumerator.Dispose();
        }
        // The same list the caller passed in is returned, now with the parsed sub-values appended.
        return result;
    }
    /// <summary>
    /// Builds one default per sub-value, seven in all, in an order that differs from the order
    /// ParseAnimations accepts them.
    /// </summary>
    protected override ComponentValueList GetDefaultValues() {
        ComponentValueList defaults = new ComponentValueList();
        defaults.Add(AnimationNameValue.CreateDefault());
        defaults.Add(FillModeValue.CreateDefault());
        defaults.Add(AnimationDurationProperty.CreateDefault());
        defaults.Add(DelayValue.CreateDefault());
        defaults.Add(TimingFunctionValue.CreateDefault());
        defaults.Add(IterationCountValue.CreateDefault());
        defaults.Add(DirectionValue.CreateDefault());
        return defaults;
    }
    /// <summary>
    /// Returns a fresh instance built with the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<BackgroundValue> CreateDefault() {
        return new AnimationProperty();
    }
}
