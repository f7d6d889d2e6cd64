internal partial class AnimationProperty : CssPropertyBase {
    internal AnimationProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, nameToken, valueTokens) {
    }

    private AnimationProperty() {
    }

    /// <summary>
    /// Splits the animation shorthand tokens into longhand declarations and appends them to the
    /// given list. Each token category is accepted only in the states named in its case, so the
    /// values must come roughly in the order name, duration, timing function, delay, iteration
    /// count, direction, fill mode.
    /// </summary>
    protected override DeclarationList ParseAnimation(System.Collections.Generic.IList<CssToken> tokens, DeclarationList declarations) {
        // An empty declarations list is rejected with the property's name token before any value
        // token is read.
        if (declarations.GetCount() == 0) {
            throw new CssParseException(GetNameToken());
        }

        // state records the last longhand assigned, and hasDuration records whether a time value
        // has already been taken as the duration, so that the next time value becomes the delay.
        AnimationProperty.State state = AnimationProperty.State.Undefined;
        bool hasDuration = false;
        LanvoDex.General.Paper.Css.Parser.TokenType type = default;
        // Token types not listed in the switch match no case and leave state unchanged, so they
        // are skipped.
        foreach (CssToken token in tokens) {
            type = token.GetTokenType();
            switch (type) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    // Only the first identifier or none becomes the name. After that, none is read
                    // as a fill mode and any other identifier throws.
                    if (state == AnimationProperty.State.Undefined) {
                        declarations.Add(new AnimationNameProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.Name;
                    } else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
                        declarations.Add(new AnimationFillModeProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.FillMode;
                    } else {
                        throw new CssParseException(token);
                    }

                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                    // A time value seen before any longhand other than the name is the duration.
                    if (state == AnimationProperty.State.Undefined || state == AnimationProperty.State.Name) {
                        declarations.Add(new AnimationDurationProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.Duration;
                        hasDuration = true;
                    } else if ((state == AnimationProperty.State.Duration || state == AnimationProperty.State.TimingFunction) && hasDuration) {
                        declarations.Add(new AnimationDelayProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.Delay;
                    } else if (state == AnimationProperty.State.TimingFunction) {
                        declarations.Add(new AnimationDurationProperty(GetNameToken(), new CssToken[]{token}));
                        hasDuration = true;
                    } else {
                        throw new CssParseException(token);
                    }

                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                    // A timing function is refused once a delay or any later longhand has been
                    // set.
                    if (state == AnimationProperty.State.Undefined
                        || state == AnimationProperty.State.Name
                        || state == AnimationProperty.State.Duration) {
                        declarations.Add(new AnimationTimingFunctionProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.TimingFunction;
                    } else {
                        throw new CssParseException(token);
                    }

                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                    // An integer or infinite iteration count is accepted in any state up to and
                    // including Delay.
                    if (state == AnimationProperty.State.Undefined
                        || state == AnimationProperty.State.Name
                        || state == AnimationProperty.State.Duration
                        || state == AnimationProperty.State.TimingFunction
                        || state == AnimationProperty.State.Delay) {
                        declarations.Add(new AnimationIterationCountProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.IterationCount;
                    } else {
                        throw new CssParseException(token);
                    }

                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                    // A direction is accepted in any state before Direction itself, so a second
                    // direction keyword throws.
                    if (state == AnimationProperty.State.Undefined
                        || state == AnimationProperty.State.Name
                        || state == AnimationProperty.State.Duration
                        || state == AnimationProperty.State.TimingFunction
                        || state == AnimationProperty.State.Delay
                        || state == AnimationProperty.State.IterationCount) {
                        declarations.Add(new AnimationDirectionProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.Direction;
                    } else {
                        throw new CssParseException(token);
                    }

                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                    // A fill mode is accepted in every state except FillMode, and reaching that
                    // state ends parsing.
                    if (state == AnimationProperty.State.Undefined
                        || state == AnimationProperty.State.Name
                        || state == AnimationProperty.State.Duration
                        || state == AnimationProperty.State.TimingFunction
                        || state == AnimationProperty.State.Delay
                        || state == AnimationProperty.State.IterationCount
                        || state == AnimationProperty.State.Direction) {
                        declarations.Add(new AnimationFillModeProperty(GetNameToken(), new CssToken[]{token}));
                        state = AnimationProperty.State.FillMode;
                    } else {
                        throw new CssParseException(token);
                    }

                    break;
            }

            // Once a fill mode is set the loop stops, so any tokens after it are ignored without
            // being checked.
            if (state == AnimationProperty.State.FillMode) {
                break;
            }
        }

        return declarations;
    }

    /// <summary>
    /// Builds initial values for all seven longhands in this fixed order, which differs from the
    /// order used when parsing.
    /// </summary>
    protected override DeclarationList CreateSubProperties() {
        DeclarationList list = new DeclarationList();
        list.Add(AnimationNameProperty.CreateInitial());
        list.Add(AnimationFillModeProperty.CreateInitial());
        list.Add(AnimationDurationProperty.CreateInitial());
        list.Add(AnimationDelayProperty.CreateInitial());
        list.Add(AnimationTimingFunctionProperty.CreateInitial());
        list.Add(AnimationIterationCountProperty.CreateInitial());
        list.Add(AnimationDirectionProperty.CreateInitial());
        return list;
    }

    /// <summary>
    /// Returns a bare instance built by the private parameterless constructor, as the base class's
    /// default.
    /// </summary>
    protected override PropertyBase<PropertyDefinition> CreateDefault() {
        return new AnimationProperty();
    }
}
