/*
 * Turns the terms of an animation shorthand into typed items (name, duration, timing function,
 * delay, iteration count, direction, fill mode) appended to a ComponentList. A State value records
 * the kind of item last taken, and each term is accepted only if its kind may follow that state;
 * otherwise a ParseException names the term. Token types without a case are passed over and leave
 * the state unchanged. Reading stops right after a fill-mode item. CreateDefaults gives one
 * default per item kind, and CreateInstance builds a blank parser through the private constructor.
 */
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationParser : PropertyListBuilder
{
    internal AnimationParser(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, term, terms)
    {
    }

    private AnimationParser()
    {
    }

    protected override ComponentList ParseAnimations(System.Collections.Generic.IList<CssTerm> terms, ComponentList result)
    {
        // The list passed in must already hold something; an empty one throws for the property's
        // own term before any term is read.
        if (result.GetCount() == 0)
        {
            throw new ParseException(GetTerm());
        }

        // States only move forward: name, duration, timing function, delay, iteration count,
        // direction, fill mode. For example Ident, ValueS, KeywordEase, ValueS, KeywordInfinite,
        // KeywordAlternate, KeywordBoth walks through all seven in order.
        State state = State.Undefined;
        // Decides whether a time that follows a timing function is read as the delay or as the
        // duration.
        bool hasDuration = false;
        foreach (CssTerm term in terms)
        {
            TokenType tokenType = term.GetTokenType();
            switch (tokenType)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first term may be a name; a later none is read as the fill mode,
                    // and a later identifier throws.
                    if (state == State.Undefined)
                    {
                        result.Add(new NameItem(GetTerm(), new CssTerm[] { term }));
                        state = State.Name;
                    }
                    else if (tokenType == TokenType.KeywordNone)
                    {
                        result.Add(new FillModeItem(GetTerm(), new CssTerm[] { term }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new ParseException(term);
                    }
                    break;

                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // A time before any timing function is the duration; a second time straight
                    // after it throws, so "2s 1s" fails on "1s".
                    if (state == State.Undefined || state == State.Name)
                    {
                        result.Add(new AnimationDurationProperty(GetTerm(), new CssTerm[] { term }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.TimingFunction)
                    {
                        // After a timing function, a time becomes the delay if a duration exists,
                        // or else the duration with the state unchanged, so "ease 2s 1s" gives
                        // duration 2s and then delay 1s.
                        if (hasDuration)
                        {
                            result.Add(new DelayItem(GetTerm(), new CssTerm[] { term }));
                            state = State.Delay;
                        }
                        else
                        {
                            result.Add(new AnimationDurationProperty(GetTerm(), new CssTerm[] { term }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        throw new ParseException(term);
                    }
                    break;

                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // Only one timing function is allowed, and none after a delay or any later
                    // item.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        result.Add(new TimingFunctionItem(GetTerm(), new CssTerm[] { term }));
                        state = State.TimingFunction;
                    }
                    else
                    {
                        throw new ParseException(term);
                    }
                    break;

                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count may come after anything up to a delay, but not after
                    // another count or any later item.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay)
                    {
                        result.Add(new IterationCountItem(GetTerm(), new CssTerm[] { term }));
                        state = State.IterationCount;
                    }
                    else
                    {
                        throw new ParseException(term);
                    }
                    break;

                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction may come after anything up to an iteration count.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        result.Add(new DirectionItem(GetTerm(), new CssTerm[] { term }));
                        state = State.Direction;
                    }
                    else
                    {
                        throw new ParseException(term);
                    }
                    break;

                case TokenType.KeywordBoth:
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                    // A fill mode may come after anything up to a direction, including right after
                    // a name.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount
                        || state == State.Direction)
                    {
                        result.Add(new FillModeItem(GetTerm(), new CssTerm[] { term }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new ParseException(term);
                    }
                    break;
            }

            // Terms after the fill mode are ignored, not checked.
            if (state == State.FillMode)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Holds one default for each of the seven item kinds.
    /// </summary>
    protected override ComponentList CreateDefaults()
    {
        ComponentList defaults = new ComponentList();
        defaults.Add<Declaration2>
        (
            NameItem.Default()
        );
        defaults.Add<Declaration2>
        (
            FillModeItem.Default()
        );
        defaults.Add<Declaration2>
        (
            AnimationDurationProperty.Default()
        );
        defaults.Add<Declaration2>
        (
            DelayItem.Default()
        );
        defaults.Add<Declaration2>
        (
            TimingFunctionItem.Default()
        );
        defaults.Add<Declaration2>
        (
            IterationCountItem.Default()
        );
        defaults.Add<Declaration2>
        (
            DirectionItem.Default()
        );
        return defaults;
    }

    /// <summary>
    /// The blank instance carries no property type and no terms.
    /// </summary>
    protected override CssProperty<CssParser> CreateInstance()
    {
        return new AnimationParser();
    }
}
