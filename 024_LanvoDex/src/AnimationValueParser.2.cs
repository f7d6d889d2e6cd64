/*
 * Turns the terms of an animation shorthand into one longhand item per term by walking the terms
 * once with a small state machine. Each token type maps to one item kind (name, duration, timing
 * function, delay, iteration count, direction, fill mode), and each kind is accepted only in the
 * states listed for it. A fill-mode keyword ends parsing at once. GetDefaultItems supplies a
 * default for every longhand, and CreateInitialValue builds a bare parser through the private
 * constructor.
 */
using System.Collections.Generic;

internal partial class AnimationValueParser : ShorthandProperty {

    /// <summary>
    /// Binds this shorthand to PropertyType.Animation and hands the first term and the full term
    /// list to the base class.
    /// </summary>
    internal AnimationValueParser(CssTerm term,
        System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, term, terms) {

    }

    /// <summary>
    /// Used only by CreateInitialValue, which needs an instance without terms.
    /// </summary>
    private AnimationValueParser() {
    }

    /// <summary>
    /// Appends items for the terms to the given list and returns that same list. An out-of-order
    /// token throws CssParseException carrying the offending term.
    /// </summary>
    protected override AnimationItemList ParseTokens(System.Collections.Generic.IList<CssTerm> terms, AnimationItemList items) {
        // The incoming list must not report zero from this call; otherwise parsing fails before
        // any term is read.
        if (items.__n4b227777d4dd1fc61c6f884f() == 0) {
            throw new CssParseException(itt());
        }

        // The state records the kind of the last item added and decides what may follow.
        // hasDuration separately records whether a duration exists, so that a later time value can
        // be read as a delay.
        AnimationValueParser.State state = AnimationValueParser.State.Undefined;
        bool hasDuration = false;
        foreach (CssTerm term in terms) {
            switch (term.xuk()) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    // Only the very first term can be a name, and the keyword none in that
                    // position is also taken as the name.
                    if (state == AnimationValueParser.State.Undefined) {
                        items.Add(new AnimationName(itt(), new CssTerm[] { term }));
                        state = AnimationValueParser.State.Name;
                        continue;
                    }
                    // A none keyword after the first term becomes the fill mode and stops parsing.
                    // Any other identifier in that position is an error.
                    if (term.xuk() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
                        items.Add(new AnimationFillMode(itt(), new CssTerm[] { term }));
                        return items;
                    }

                    throw new CssParseException(term);

                // Time values in ms or s are read by position. For "2s ease 1s", 2s becomes the
                // duration, ease the timing function, and 1s the delay because hasDuration is
                // already true. For "2s 1s", the second value arrives in the Duration state, which
                // is not listed, so it throws.
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                    switch (state) {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                            items.Add(new AnimationDurationProperty(itt(), new CssTerm[] { term }));
                            state = AnimationValueParser.State.Duration;
                            hasDuration = true;
                            continue;
                        case AnimationValueParser.State.TimingFunction:
                            if (hasDuration) {
                                items.Add(new AnimationDelay(itt(), new CssTerm[] { term }));
                                state = AnimationValueParser.State.Delay;
                            } else {
                                items.Add(new AnimationDurationProperty(itt(), new CssTerm[] { term }));
                                // The state stays TimingFunction here, so in "ease 2s 1s" the 2s
                                // becomes the duration and the 1s becomes the delay.
                                hasDuration = true;
                            }
                            continue;
                    }

                    throw new CssParseException(term);

                // Direction is allowed in every state except Direction itself, so a second
                // direction keyword throws.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                    switch (state) {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                        case AnimationValueParser.State.TimingFunction:
                        case AnimationValueParser.State.Delay:
                        case AnimationValueParser.State.IterationCount:
                            items.Add(new AnimationDirection(itt(), new CssTerm[] { term }));
                            state = AnimationValueParser.State.Direction;
                            continue;
                    }

                    throw new CssParseException(term);

                // Iteration count is refused once a count or a direction has been read. For "2s 3
                // infinite", the word infinite arrives in the IterationCount state and throws.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                    switch (state) {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                        case AnimationValueParser.State.TimingFunction:
                        case AnimationValueParser.State.Delay:
                            items.Add(new AnimationIterationCount(itt(), new CssTerm[] { term }));
                            state = AnimationValueParser.State.IterationCount;
                            continue;
                    }

                    throw new CssParseException(term);

                // Fill mode is accepted in every state and returns immediately, so any terms after
                // it are never examined.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                    switch (state) {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                        case AnimationValueParser.State.TimingFunction:
                        case AnimationValueParser.State.Delay:
                        case AnimationValueParser.State.IterationCount:
                        case AnimationValueParser.State.Direction:
                            items.Add(new AnimationFillMode(itt(), new CssTerm[] { term }));
                            return items;
                    }

                    throw new CssParseException(term);

                // A timing function is allowed only before any timing function, delay, count or
                // direction. For "1s 2s ease", the 2s already throws before the ease is reached.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                    switch (state) {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                            items.Add(new AnimationTimingFunction(itt(), new CssTerm[] { term }));
                            state = AnimationValueParser.State.TimingFunction;
                            continue;
                    }

                    throw new CssParseException(term);
            }
        }

        // Token types that no case lists fall through the switch, and the loop moves on without
        // adding an item or raising an error.
        return items;
    }

    /// <summary>
    /// Builds one default of each longhand from a static factory on its type: name, fill mode,
    /// duration, delay, timing function, iteration count, direction.
    /// </summary>
    protected override AnimationItemList GetDefaultItems() {
        AnimationItemList items = new AnimationItemList();
        items.Add(AnimationName.ahzo());
        items.Add(AnimationFillMode.altt());
        items.Add(AnimationDurationProperty.CreateDefault());
        items.Add(AnimationDelay.arnr());
        items.Add(AnimationTimingFunction.lhx());
        items.Add(AnimationIterationCount.aggo());
        items.Add(AnimationDirection.vwe());
        return items;
    }

    protected override CssProperty<PropertyValue> CreateInitialValue() {
        return new AnimationValueParser();
    }
}
