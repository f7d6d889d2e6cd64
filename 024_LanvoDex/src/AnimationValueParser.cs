/*
 * Parses the shorthand value of the CSS animation property. Each value token becomes an item for
 * one sub-property (name, duration, timing function, delay, iteration count, direction or fill
 * mode), and the item is appended to a ValueList. ParseValues runs a small state machine whose
 * state records the last sub-property filled. Each token kind is accepted only from certain
 * states, so tokens out of that order raise ParseException2. CreateDefaultItems supplies seven
 * default items, and CreateParser hands the base class a fresh instance built through the private
 * constructor.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal partial class AnimationValueParser : RuleBlock
{
    /// <summary>
    /// Binds the parser to PropertyType.Animation and passes the property's name token and value
    /// tokens on to RuleBlock.
    /// </summary>
    internal AnimationValueParser(CssToken nameToken, IList<CssToken> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, nameToken, tokens)
    {
    }

    /// <summary>
    /// Used by CreateParser to create a fresh instance with no tokens bound.
    /// </summary>
    private AnimationValueParser()
    {

    }

    /// <summary>
    /// Appends one item per recognized token to values and returns that same list. Tokens of a kind
    /// not tested below are skipped without changing the state. Example: 'spin 2s ease 1s 3
    /// alternate forwards' yields name, duration, timing function, delay, iteration count,
    /// direction and fill mode, in that order.
    /// </summary>
    protected override ValueList ParseValues(System.Collections.Generic.IList<CssToken> tokens, ValueList values)
    {
        AnimationValueParser.State state;
        CssToken token;
        System.Collections.Generic.IEnumerator<CssToken> enumerator;
        LanvoDex.General.Paper.Css.Parser.TokenType type;
        // An empty incoming list is rejected before any token is read, and the error points at the
        // property token.
        if (values.GetCount() == 0)
        {
            throw new ParseException2(this.GetPropertyToken());
        }
        // state records the last sub-property filled. hasDuration separately remembers whether a
        // duration was taken, because a time value after a timing function may be either the
        // duration or the delay.
        state = AnimationValueParser.State.Undefined;
        bool hasDuration = false;
        enumerator = tokens.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                token = enumerator.Current;
                type = token.GetTokenType();
                if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Ident || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
                {
                    // An identifier or none becomes the animation name only while no item has been
                    // added yet; after that, a plain identifier is an error.
                    if (state == AnimationValueParser.State.Undefined)
                    {
                        values.Add(new AnimationNameProperty(this.GetPropertyToken(), new CssToken[] { token }));
                        state = AnimationValueParser.State.Name;
                    }
                    else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
                    {
                        // A later none is read as the fill mode, which also ends the parse at the
                        // check after the branches.
                        values.Add(new AnimationFillModeItem(this.GetPropertyToken(), new CssToken[] { token }));
                        state = AnimationValueParser.State.FillMode;
                    }
                    else
                    {
                        throw new ParseException2(token);
                    }
                }
                else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs || type == LanvoDex.General.Paper.Css.Parser.TokenType.ValueS)
                {
                    // A time value at the start or right after the name is the duration. A second
                    // time directly after the duration is rejected, because Duration falls to the
                    // default case.
                    switch (state)
                    {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                            values.Add(new AnimationDurationItem(this.GetPropertyToken(), new CssToken[] { token }));
                            state = AnimationValueParser.State.Duration;
                            hasDuration = true;
                            break;
                        case AnimationValueParser.State.TimingFunction:
                            // After a timing function, a time value is the delay if a duration
                            // came earlier. Otherwise it becomes the duration and the state stays
                            // TimingFunction, so the next time is taken as the delay: 'ease 2s 1s'
                            // gives duration 2s and delay 1s.
                            if (hasDuration)
                            {
                                values.Add(new AnimationDelayProperty(this.GetPropertyToken(), new CssToken[] { token }));
                                state = AnimationValueParser.State.Delay;
                            }
                            else
                            {
                                values.Add(new AnimationDurationItem(this.GetPropertyToken(), new CssToken[] { token }));
                                hasDuration = true;
                            }
                            break;
                        default:
                            throw new ParseException2(token);
                    }
                }
                else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier)
                {
                    // Timing-function keywords are accepted only before any delay, iteration
                    // count, direction or fill mode. They cannot come twice in a row, since
                    // TimingFunction is not a listed state.
                    switch (state)
                    {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                            values.Add(new AnimationTimingFunctionItem(this.GetPropertyToken(), new CssToken[] { token }));
                            state = AnimationValueParser.State.TimingFunction;
                            break;
                        default:
                            throw new ParseException2(token);
                    }
                }
                else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Integer || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite)
                {
                    // An integer or infinite sets the iteration count and is refused once a count,
                    // direction or fill mode is present.
                    switch (state)
                    {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                        case AnimationValueParser.State.TimingFunction:
                        case AnimationValueParser.State.Delay:
                            values.Add(new AnimationIterationCountProperty(this.GetPropertyToken(), new CssToken[] { token }));
                            state = AnimationValueParser.State.IterationCount;
                            break;
                        default:
                            throw new ParseException2(token);
                    }
                }
                else if ((type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards) || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth)
                {
                    // Fill-mode keywords are accepted after any combination of earlier items.
                    switch (state)
                    {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                        case AnimationValueParser.State.TimingFunction:
                        case AnimationValueParser.State.Delay:
                        case AnimationValueParser.State.IterationCount:
                        case AnimationValueParser.State.Direction:
                            values.Add(new AnimationFillModeItem(this.GetPropertyToken(), new CssToken[] { token }));
                            state = AnimationValueParser.State.FillMode;
                            break;
                        default:
                            throw new ParseException2(token);
                    }
                }
                else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate || type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse)
                {
                    // A direction keyword may follow anything up to the iteration count, but not a
                    // second direction.
                    switch (state)
                    {
                        case AnimationValueParser.State.Undefined:
                        case AnimationValueParser.State.Name:
                        case AnimationValueParser.State.Duration:
                        case AnimationValueParser.State.TimingFunction:
                        case AnimationValueParser.State.Delay:
                        case AnimationValueParser.State.IterationCount:
                            values.Add(new AnimationDirectionItem(this.GetPropertyToken(), new CssToken[] { token }));
                            state = AnimationValueParser.State.Direction;
                            break;
                        default:
                            throw new ParseException2(token);
                    }
                }
                // Reaching FillMode returns at once, so tokens after the fill mode are never
                // examined.
                if (state == AnimationValueParser.State.FillMode)
                {
                    return values;
                }
            }
        }
        finally
        {
            // Disposes the enumerator on normal completion, on the early return and on exceptions
            // alike.
            if (enumerator != null)
                enumerator.Dispose();
        }
        return values;
    }
    /// <summary>
    /// The seven defaults are added in a fixed order: name, fill mode, duration, delay, timing
    /// function, iteration count, direction. This differs from the order in which ParseValues
    /// appends items.
    /// </summary>
    protected override ValueList CreateDefaultItems()
    {
        ValueList items;
        items = new ValueList();
        items.Add(AnimationNameProperty.CreateDefault());
        items.Add(AnimationFillModeItem.CreateDefault());
        items.Add(AnimationDurationItem.CreateDefault());
        items.Add(AnimationDelayProperty.CreateDefault());
        items.Add(AnimationTimingFunctionItem.CreateDefault());
        items.Add(AnimationIterationCountProperty.CreateDefault());
        items.Add(AnimationDirectionItem.CreateDefault());
        return items;
    }
    /// <summary>
    /// Lets the base class obtain a fresh, unbound instance of this parser through the private
    /// constructor.
    /// </summary>
    protected override PropertyBase<CssValue> CreateParser()
    {
        return new AnimationValueParser();
    }
}
