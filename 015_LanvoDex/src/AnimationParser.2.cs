internal partial class AnimationParser : CompositeProperty {
    /// <summary>
    /// Builds the shorthand as a PropertyType.Animation property, keeping the owner token (used for
    /// errors) and its value tokens for the base class to parse.
    /// </summary>
    internal AnimationParser(CssToken owner, System.Collections.Generic.IList<CssToken> tokens) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, owner, tokens) {
    }

    /// <summary>
    /// Creates an empty instance; CreateInstance relies on it to produce fresh copies of the
    /// property.
    /// </summary>
    private AnimationParser() {
    }

    /// <summary>
    /// Walks the tokens once with a state machine, appending one declaration per recognised token
    /// to the given list. Each slot is accepted only from the states before it, so the order name,
    /// duration, timing function, delay, iteration count, direction, fill mode is enforced and a
    /// token out of order throws. Token types not listed in the switch leave the state unchanged.
    /// </summary>
    protected override DeclarationList ParseAnimationItems(System.Collections.Generic.IList<CssToken> tokens, 
            DeclarationList declarations) {
        // The incoming list must not be empty; if declarations.__n4e07408562bedb8b60ce05c1()
        // returns 0, parsing stops with an error on the owner token.
        if (declarations.__n4e07408562bedb8b60ce05c1() == 0) {
            throw new CssUnexpectedTokenException(GetOwner());
        }

        // state records the last slot filled. hasDuration separates a first time value (a
        // duration) from a second one (a delay).
        AnimationParser.State state = AnimationParser.State.Undefined;
        bool hasDuration = false;

        foreach (CssToken token in tokens) {
            switch (token.Type) {
                // Only the first token can become the name. A later keyword none is read as a fill
                // mode, and any other later identifier throws. For example, "none none" gives a
                // name, then a fill mode, and then the loop ends.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    if (state == AnimationParser.State.Undefined) {
                        declarations.Add(new AnimationNameType(GetOwner(), new CssToken[] { token }));
                        state = AnimationParser.State.Name;
                    } else if (token.Type != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
                        throw new CssUnexpectedTokenException(token);
                    } else {
                        declarations.Add(new FillModeType(GetOwner(), new CssToken[] { token }));
                        state = AnimationParser.State.FillMode;
                    }
                    break;

                // A time before any timing function becomes the duration. After a timing function
                // it becomes the delay if a duration was already seen; otherwise it becomes the
                // duration and the state stays TimingFunction. So "ease 1s 2s" gives a timing
                // function, then a duration of 1s, then a delay of 2s. "1s 2s" throws on 2s,
                // because Duration is not an accepted state here.
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                    switch (state) {
                        case AnimationParser.State.Undefined:
                        case AnimationParser.State.Name:
                            declarations.Add(new AnimationDurationProperty(GetOwner(), new CssToken[] { token }));
                            state = AnimationParser.State.Duration;
                            hasDuration = true;
                            break;

                        case AnimationParser.State.TimingFunction:
                            if (hasDuration) {
                                declarations.Add(new DelayType(GetOwner(), new CssToken[] { token }));
                                state = AnimationParser.State.Delay;
                            } else {
                                declarations.Add(new AnimationDurationProperty(GetOwner(), new CssToken[] { token }));
                                hasDuration = true;
                            }
                            break;

                        default:
                            throw new CssUnexpectedTokenException(token);
                    }
                    break;

                // A timing function must come before any delay, iteration count, direction or fill
                // mode, and there can be at most one.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                    switch (state) {
                        case AnimationParser.State.Undefined:
                        case AnimationParser.State.Name:
                        case AnimationParser.State.Duration:
                            declarations.Add(new AnimationTimingFunctionProperty(GetOwner(), new CssToken[] { token }));
                            state = AnimationParser.State.TimingFunction;
                            break;

                        default:
                            throw new CssUnexpectedTokenException(token);
                    }
                    break;

                // An iteration count is accepted from any state up to Delay; a second one, or one
                // after a direction, throws.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                    switch (state) {
                        case AnimationParser.State.Undefined:
                        case AnimationParser.State.Name:
                        case AnimationParser.State.Duration:
                        case AnimationParser.State.TimingFunction:
                        case AnimationParser.State.Delay:
                            declarations.Add(new IterationCountType(GetOwner(), new CssToken[] { token }));
                            state = AnimationParser.State.IterationCount;
                            break;

                        default:
                            throw new CssUnexpectedTokenException(token);
                    }
                    break;

                // A direction is allowed after every earlier slot but not after another direction
                // or a fill mode.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                    switch (state) {
                        case AnimationParser.State.Undefined:
                        case AnimationParser.State.Name:
                        case AnimationParser.State.Duration:
                        case AnimationParser.State.TimingFunction:
                        case AnimationParser.State.Delay:
                        case AnimationParser.State.IterationCount:
                            declarations.Add(new AnimationDirectionProperty(GetOwner(), new CssToken[] { token }));
                            state = AnimationParser.State.Direction;
                            break;

                        default:
                            throw new CssUnexpectedTokenException(token);
                    }
                    break;

                // The fill mode is the last slot, so every earlier state accepts it.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
                    switch (state) {
                        case AnimationParser.State.Undefined:
                        case AnimationParser.State.Name:
                        case AnimationParser.State.Duration:
                        case AnimationParser.State.TimingFunction:
                        case AnimationParser.State.Delay:
                        case AnimationParser.State.IterationCount:
                        case AnimationParser.State.Direction:
                            declarations.Add(new FillModeType(GetOwner(), new CssToken[] { token }));
                            state = AnimationParser.State.FillMode;
                            break;

                        default:
                            throw new CssUnexpectedTokenException(token);
                    }
                    break;
            }

            // Once a fill mode is added, the loop ends and any remaining tokens are not examined.
            if (state == AnimationParser.State.FillMode) {
                break;
            }
        }

        // Returns the same list that was passed in, now holding the appended declarations.
        return declarations;
    }

    /// <summary>
    /// Supplies one default declaration for each of the seven slots, each from that type's own
    /// factory or initial value.
    /// </summary>
    protected override DeclarationList CreateDefaultAnimations() {
        DeclarationList list = new DeclarationList();

        list.Add(AnimationNameType.afot());
        list.Add(FillModeType.aiwc());
        list.Add(AnimationDurationProperty.CreateDefault());
        list.Add(DelayType.aoce());
        list.Add(AnimationTimingFunctionProperty.CreateInitial());
        list.Add(IterationCountType.advh());
        list.Add(AnimationDirectionProperty.Initial);

        return list;
    }

    /// <summary>
    /// Returns a new instance built with the parameterless constructor, carrying no owner or
    /// tokens.
    /// </summary>
    protected override PropertyBase<PropertyValue> CreateInstance() {
        return new AnimationParser();
    }

}
