/*
 * Splits an animation shorthand into seven separate declarations by walking the tokens once with a
 * state that only moves forward. The seven are name, duration, timing function, delay, iteration
 * count, direction and fill mode. Each token kind is accepted only from certain states, and a
 * token that arrives out of order throws CssParseException. Recording a fill mode ends the walk,
 * so any later tokens are ignored. CreateDefaultValues supplies the initial value of each of the
 * seven properties, and CreateParser makes a fresh instance through the private constructor.
 */
using System.Collections.Generic;

internal partial class AnimationParser : MultiValueProperty {
    internal AnimationParser(ComponentValue value, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, value, values) { }

    private AnimationParser() { }

    protected override DeclarationList ParseTokens(IList<ComponentValue> tokens, DeclarationList declarations) {
        // Refuses to parse when declarations.__n4b227777d4dd1fc61c6f884f() returns 0, throwing
        // with irk() before any token is read.
        if (declarations.__n4b227777d4dd1fc61c6f884f() == 0) throw new CssParseException(irk());
        // state records the last component written, and each case below checks it to decide
        // whether the token is still in order.
        State state = State.Undefined;
        // Set once a duration is written, so that a later time value after a timing function
        // becomes the delay rather than a second duration.
        bool hasDuration = false;
        foreach (ComponentValue token in tokens) {
            var kind = token.wvd();
            switch (kind) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    // Only the first token may be a name. Later, none is read as a fill mode and
                    // ends the walk, and any other identifier throws; for example, "none none"
                    // gives a name and then a fill mode.
                    if (state == State.Undefined) {
                        declarations.Add(new AnimationNameProperty(irk(), new[] { token }));
                        state = State.Name;
                    } else if (kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
                        declarations.Add(new AnimationFillModeValue(irk(), new[] { token }));
                        state = State.FillMode;
                    } else throw new CssParseException(token);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                    // For example, in "2s ease 1s", 2s arrives in Undefined and becomes the
                    // duration, ease moves the state to TimingFunction, and 1s, with hasDuration
                    // set, becomes the delay. A time value right after a duration, as in "1s 2s",
                    // reaches the default and throws.
                    switch (state) {
                        case State.Undefined:
                        case State.Name:
                            declarations.Add(new AnimationDurationValue(irk(), new[] { token }));
                            state = State.Duration;
                            hasDuration = true;
                            break;
                        case State.TimingFunction:
                            if (hasDuration) {
                                declarations.Add(new AnimationDelayValue(irk(), new[] { token }));
                                state = State.Delay;
                            } else {
                                declarations.Add(new AnimationDurationValue(irk(), new[] { token }));
                                // state stays at TimingFunction here, so in "ease 2s 1s" the 1s
                                // becomes the delay.
                                hasDuration = true;
                            }
                            break;
                        default: throw new CssParseException(token);
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                    switch (state) {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                            declarations.Add(new AnimationTimingFunctionValue(irk(), new[] { token }));
                            state = State.TimingFunction;
                            break;
                        default: throw new CssParseException(token);
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                    // An integer or infinite is taken as the iteration count from any state up to
                    // Delay, and it throws once an iteration count or direction has been recorded.
                    switch (state) {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                            declarations.Add(new AnimationIterationCountValue(irk(), new[] { token }));
                            state = State.IterationCount;
                            break;
                        default: throw new CssParseException(token);
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                    // normal is read here as a direction, so it is accepted up to and including
                    // the IterationCount state.
                    switch (state) {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                        case State.IterationCount:
                            declarations.Add(new AnimationDirectionValue(irk(), new[] { token }));
                            state = State.Direction;
                            break;
                        default: throw new CssParseException(token);
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                    switch (state) {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                        case State.IterationCount:
                        case State.Direction:
                            declarations.Add(new AnimationFillModeValue(irk(), new[] { token }));
                            state = State.FillMode;
                            break;
                        default: throw new CssParseException(token);
                    }
                    break;
                // Tokens of any other kind are skipped and leave state unchanged.
                default:
                    break;
            }
            // Stops after a fill mode, since no component may follow it; tokens after it are
            // neither checked nor recorded.
            if (state == State.FillMode) break;
        }
        return declarations;
    }

    /// <summary>
    /// Builds one declaration holding the initial value for each of the seven animation properties.
    /// </summary>
    protected override DeclarationList CreateDefaultValues() {
        var values = new DeclarationList();
        values.Add(AnimationNameProperty.CreateInitial());
        values.Add(AnimationFillModeValue.ajvq());
        values.Add(AnimationDurationValue.amtb());
        values.Add(AnimationDelayValue.apep());
        values.Add(AnimationTimingFunctionValue.ley());
        values.Add(AnimationIterationCountValue.aeqm());
        values.Add(AnimationDirectionValue.vap());
        return values;
    }

    /// <summary>
    /// Returns a new instance built with the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<BackgroundValue> CreateParser() {
        return new AnimationParser();
    }
}
