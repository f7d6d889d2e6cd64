/*
 * Parses the terms of the CSS animation shorthand into component expressions. ParseDeclarations
 * walks the terms once with a state machine. It accepts name, duration, timing function, delay,
 * iteration count, direction and fill mode only in an allowed order. For each accepted term it
 * appends one expression, built from the inherit term and a one-term array.
 * CreateDefaultDeclarations supplies initial values for all seven components, and CreateParser
 * returns a fresh instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationShorthandParser : CssShorthandBase
{
    /// <summary>
    /// Binds the parser to PropertyType.Animation and hands the inherit term and raw items to the
    /// base class.
    /// </summary>
    internal AnimationShorthandParser(CssTerm inherit, IList<CssTerm> items)
        : base(PropertyType.Animation, inherit, items)
    {
    }

    private AnimationShorthandParser()
    {
    }

    protected override ComponentList ParseDeclarations(IList<CssTerm> items, ComponentList computedValues)
    {
        // Precondition: computedValues must already hold at least one entry; an empty list is
        // rejected with a parse error built from the inherit term.
        if (computedValues.Count() == 0)
            throw new CssParseException(GetInheritTerm());

        // state records the last component accepted, so each branch below can reject a term that
        // arrives out of order; hasDuration remembers whether a time value was already taken as
        // the duration.
        State state = State.Undefined;
        bool hasDuration = false;

        foreach (CssTerm term in items)
        {
            // Token types not handled by any case are skipped without changing state or adding a
            // component.
            switch (term.GetPrimitiveType())
            {
                // The first identifier or none is the name; a later none is a fill mode, and any
                // other later identifier throws.
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    if (state == State.Undefined)
                    {
                        computedValues.Add(new AnimationNameExpression(GetInheritTerm(), new CssTerm[] { term }));
                        state = State.Name;
                    }
                    else if (term.GetPrimitiveType() == TokenType.KeywordNone)
                    {
                        computedValues.Add(new FillModeExpression(GetInheritTerm(), new CssTerm[] { term }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(term);
                    }
                    break;
                // After nothing or a name, a time value is the duration. After a timing function,
                // it becomes the delay if a duration was seen, and otherwise the duration. In that
                // second case state stays at TimingFunction, so the next time value is the delay:
                // 'ease 1s 2s' gives duration 1s, then delay 2s. A time value right after a
                // duration, as in '1s 2s', reaches default and throws.
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                            computedValues.Add(new AnimationDurationProperty(GetInheritTerm(), new CssTerm[] { term }));
                            state = State.Duration;
                            hasDuration = true;
                            break;
                        case State.TimingFunction:
                            if (hasDuration)
                            {
                                computedValues.Add(new AnimationDelayExpression(GetInheritTerm(), new CssTerm[] { term }));
                                state = State.Delay;
                            }
                            else
                            {
                                computedValues.Add(new AnimationDurationProperty(GetInheritTerm(), new CssTerm[] { term }));
                                hasDuration = true;
                            }
                            break;
                        default:
                            throw new CssParseException(term);
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted only before any delay, iteration count,
                    // direction or fill mode.
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                            computedValues.Add(new TimingFunctionProperty(GetInheritTerm(), new CssTerm[] { term }));
                            state = State.TimingFunction;
                            break;
                        default:
                            throw new CssParseException(term);
                    }
                    break;
                // Iteration count, direction and fill mode each accept every earlier state, so
                // each may follow any prefix of the sequence but cannot repeat or come before a
                // later component already seen.
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                            computedValues.Add(new IterationCountExpression(GetInheritTerm(), new CssTerm[] { term }));
                            state = State.IterationCount;
                            break;
                        default:
                            throw new CssParseException(term);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                        case State.IterationCount:
                            computedValues.Add(new DirectionExpression(GetInheritTerm(), new CssTerm[] { term }));
                            state = State.Direction;
                            break;
                        default:
                            throw new CssParseException(term);
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                        case State.IterationCount:
                        case State.Direction:
                            computedValues.Add(new FillModeExpression(GetInheritTerm(), new CssTerm[] { term }));
                            state = State.FillMode;
                            break;
                        default:
                            throw new CssParseException(term);
                    }
                    break;
            }

            // Fill mode is the last component, so parsing stops as soon as one is accepted and any
            // remaining terms are ignored.
            if (state == State.FillMode)
                return computedValues;
        }

        return computedValues;
    }

    protected override ComponentList CreateDefaultDeclarations()
    {
        // Initial values for all seven components, in a fixed order that differs from the order in
        // which ParseDeclarations accepts them.
        ComponentList values = new ComponentList();
        values.Add(AnimationNameExpression.CreateInitialInstance());
        values.Add(FillModeExpression.CreateInitialInstance());
        values.Add(AnimationDurationProperty.CreateDefault());
        values.Add(AnimationDelayExpression.CreateInitialInstance());
        values.Add(TimingFunctionProperty.DefaultInstance());
        values.Add(IterationCountExpression.CreateInitialInstance());
        values.Add(DirectionExpression.CreateInitialInstance());
        return values;
    }

    protected override CssProperty2<BackgroundValue> CreateParser()
    {
        return new AnimationShorthandParser();
    }
}
