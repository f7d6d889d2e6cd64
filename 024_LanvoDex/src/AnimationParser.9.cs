/*
 * Parses the parts of an animation shorthand into typed items by walking the component values once
 * and remembering in currentState which kind of item was accepted last. Each token's kind,
 * together with that state, decides which item is added or whether a CssSyntaxException is raised,
 * and tokens of other kinds are passed over without changing the state. Parsing stops at the first
 * fill-mode item, so any later values are ignored. CreateDefaultItems supplies one initial item
 * per part, and GetSubParsers builds a fresh instance through the private constructor.
 */
using System.Collections.Generic;

internal class AnimationParser : CssPropertyBase {
    internal AnimationParser(ComponentValue origin, IList<ComponentValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, origin, values) {
    }

    /// <summary>
    /// Lets GetSubParsers create an empty parser without an origin or values.
    /// </summary>
    private AnimationParser() { }

    /// <summary>
    /// Adds items to result and returns that same list; result must already hold at least one item
    /// on entry, otherwise a syntax error is raised at the origin before any value is read.
    /// </summary>
    protected override ComponentList ParseItems(IList<ComponentValue> values, ComponentList result) {
        if (result.GetCount() == 0) {
            throw new CssSyntaxException(GetOrigin());
        }

        // hasDuration is tracked apart from the state so that, after a timing function, the first
        // time value becomes the duration and a second one becomes the delay.
        State currentState = State.Undefined;
        bool hasDuration = false;

        foreach (var value in values) {
            var tokenKind = value.GetTokenType();
            switch (tokenKind) {
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    // An identifier or none seen before anything else is the animation name; after
                    // that only none is accepted, and it is read as the fill mode.
                    if (currentState == State.Undefined) {
                        result.Add(new AnimationNameItem(GetOrigin(), new ComponentValue[] { value }));
                        currentState = State.Name;
                        break;
                    }
                    if (tokenKind != global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
                        throw new CssSyntaxException(value);
                    }
                    result.Add(new AnimationFillModeItem(GetOrigin(), new ComponentValue[] { value }));
                    currentState = State.FillMode;
                    break;
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                    // A time at the start or right after the name is the duration; a time directly
                    // after a duration throws, so in 2s 1s the 1s fails.
                    if (currentState == State.Undefined || currentState == State.Name) {
                        result.Add(new AnimationDurationProperty(GetOrigin(), new ComponentValue[] { value }));
                        currentState = State.Duration;
                        hasDuration = true;
                        break;
                    }
                    // When the time becomes the duration here the state stays TimingFunction, so
                    // in ease 2s 1s the 2s is the duration and the 1s the delay.
                    if (currentState == State.TimingFunction) {
                        if (hasDuration) {
                            result.Add(new AnimationDelayItem(GetOrigin(), new ComponentValue[] { value }));
                            currentState = State.Delay;
                        } else {
                            result.Add(new AnimationDurationProperty(GetOrigin(), new ComponentValue[] { value }));
                            hasDuration = true;
                        }
                        break;
                    }
                    throw new CssSyntaxException(value);
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                    // A timing function may follow only the start, the name or a duration.
                    if (currentState != State.Undefined &&
                        currentState != State.Name &&
                        currentState != State.Duration) {
                        throw new CssSyntaxException(value);
                    }
                    result.Add(new AnimationTimingItem(GetOrigin(), new ComponentValue[] { value }));
                    currentState = State.TimingFunction;
                    break;
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                    // An iteration count is rejected once an iteration count, a direction or a
                    // fill mode has been accepted.
                    if (currentState != State.Undefined &&
                        currentState != State.Name &&
                        currentState != State.Duration &&
                        currentState != State.TimingFunction &&
                        currentState != State.Delay) {
                        throw new CssSyntaxException(value);
                    }
                    result.Add(new AnimationIterationItem(GetOrigin(), new ComponentValue[] { value }));
                    currentState = State.IterationCount;
                    break;
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                    // A second direction in a row is rejected.
                    if (currentState == State.Direction || currentState == State.FillMode) {
                        throw new CssSyntaxException(value);
                    }
                    result.Add(new AnimationDirectionItem(GetOrigin(), new ComponentValue[] { value }));
                    currentState = State.Direction;
                    break;
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
                case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                    if (currentState == State.FillMode) {
                        throw new CssSyntaxException(value);
                    }
                    result.Add(new AnimationFillModeItem(GetOrigin(), new ComponentValue[] { value }));
                    currentState = State.FillMode;
                    break;
            }

            // A fill mode ends the parse, so values after it are neither checked nor added.
            if (currentState == State.FillMode) {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds the fallback list with one initial item for each of the seven parts.
    /// </summary>
    protected override ComponentList CreateDefaultItems() {
        var retVal = new ComponentList();
        retVal.Add(AnimationNameItem.CreateInitial());
        retVal.Add(AnimationFillModeItem.CreateInitial());
        retVal.Add(AnimationDurationProperty.CreateInitial());
        retVal.Add(AnimationDelayItem.CreateInitial());
        retVal.Add(AnimationTimingItem.CreateInitial());
        retVal.Add(AnimationIterationItem.CreateInitial());
        retVal.Add(AnimationDirectionItem.CreateInitial());
        return retVal;
    }

    protected override CssProperty<BackgroundStyle> GetSubParsers() {
        return new AnimationParser();
    }

    /// <summary>
    /// States are compared only for equality, so their declaration order carries no meaning.
    /// </summary>
    enum State {
        Undefined,
        TimingFunction,
        IterationCount,
        Direction,
        Name,
        Delay,
        FillMode,
        Duration
    }
}
