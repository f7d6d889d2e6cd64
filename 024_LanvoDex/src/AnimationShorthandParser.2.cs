/*
 * Parses the tokens of an animation shorthand into component items added to a list passed in by
 * the caller, and supplies default items and fresh instances for the shorthand base class.
 * ParseAnimations reads the tokens once. A State value records what kind of item was added last,
 * and a flag records whether a duration has been seen. Together they decide which item each token
 * becomes and which orders are rejected with CssParseException. CreateDefaultItems gives one
 * default per component, and CreateFactory builds an empty instance through the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationShorthandParser : CssShorthandProperty
{
    /// <summary>
    /// Tags the property as PropertyType.Animation and passes the token and token list on to the
    /// base.
    /// </summary>
    internal AnimationShorthandParser(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.Animation, token, tokens)
    {
    }

    /// <summary>
    /// Parameterless form used by CreateFactory below, carrying no token data.
    /// </summary>
    private AnimationShorthandParser() 
    {

    }

    protected override ComponentList ParseAnimations(IList<CssToken> tokens, ComponentList result)
    {
        // Throws, with itj() as the exception argument, when result.__n4b227777d4dd1fc61c6f884f()
        // returns zero, before any token is read.
        if (result.__n4b227777d4dd1fc61c6f884f() == 0) throw new CssParseException(itj());

        // state drives every order check below, and hasDuration tells a first time value
        // (duration) from a second one (delay).
        State state = State.Undefined;
        bool hasDuration = false;
        foreach (var t in tokens)
        {
            // Token types that match no case are passed over and leave state unchanged.
            switch (t.xmi())
            {
                // 2 <single-animation-direction> =  normal | reverse | alternate | alternate-reverse
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction may not follow another direction or a fill mode; for example,
                    // reverse alternate throws on alternate.
                    if (State.Direction == state || State.FillMode == state) throw new CssParseException(t);
                    result.Add(new AnimationDirectionItem(itj(), new CssToken[] { t }));
                    state = State.Direction;
                    break;
                // 3 <single-animation-duration> = <time> 
                // 7 <single-animation-delay> = <time>
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // A time at the very start or right after the name is the duration.
                    if (State.Undefined == state || State.Name == state)
                    {
                        result.Add(new AnimationDurationItem(itj(), new CssToken[] { t }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (State.TimingFunction == state)
                    {
                        // After a timing function, the role of a time depends on hasDuration. In
                        // fade 2s ease-in 1s, 2s is the duration and 1s the delay. In fade ease-in
                        // 1s 2s, 1s is the duration (state stays TimingFunction) and 2s the delay.
                        if (hasDuration)
                        {
                            result.Add(new AnimationDelayItem(itj(), new CssToken[] { t }));
                            state = State.Delay;
                        }
                        else
                        {
                            result.Add(new AnimationDurationItem(itj(), new CssToken[] { t }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        // Any other position throws, including a second time straight after the
                        // duration, as in fade 1s 2s.
                        throw new CssParseException(t);
                    }
                    break;

                /*
                 4 <single-animation-timing-function> =
                  ease | linear | ease-in | ease-out | ease-in-out | cubic-bezier()
                 */
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is taken only at the start, after the name or after the
                    // duration; after a delay, direction, iteration count or another timing
                    // function it throws.
                    if (State.Undefined != state && State.Name != state && State.Duration != state) throw new CssParseException(t);
                    result.Add(new AnimationTimingItem(itj(), new CssToken[] { t }));
                    state = State.TimingFunction;
                    break;
                /*
                 6 <single-animation-fill-mode> 
                   = forwards | backwards | both | none
                 */
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (State.FillMode == state) throw new CssParseException(t);
                    result.Add(new AnimationFillModeItem(itj(), new CssToken[] { t }));
                    state = State.FillMode;
                    break;

                // 3 <single-animation-name> = <string>
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first item can be a name, so none at the start is read as the name;
                    // a later none becomes the fill mode and a later identifier throws.
                    if (State.Undefined == state)
                    {
                        result.Add(new AnimationNameItem(itj(), new CssToken[] { t }));
                        state = State.Name;
                    }
                    else if (t.xmi() == TokenType.KeywordNone)
                    {
                        result.Add(new AnimationFillModeItem(itj(), new CssToken[] { t }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(t);
                    }
                    break;
                /*
                  5 <single-animation-iteration-count> = <number> | infinite
                 */
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count is rejected after another count or a direction, but may
                    // follow the name, duration, timing function or delay.
                    if (State.IterationCount == state || State.Direction == state || State.FillMode == state) throw new CssParseException(t);
                    result.Add(new AnimationIterationItem(itj(), new CssToken[] { t }));
                    state = State.IterationCount;
                    break;
            }

            // Parsing stops as soon as a fill mode has been added, so tokens after it are not
            // read.
            if (State.FillMode == state)
            {
                return result;
            }
        }

        return result;
    }

    protected override ComponentList CreateDefaultItems()
    {
        // One default item per component, seven in all, in the order name, fill mode, duration,
        // delay, timing, iteration count, direction.
        var items = new ComponentList();
        items.Add(AnimationNameItem.ahlc());
        items.Add(AnimationFillModeItem.alcw());
        items.Add(AnimationDurationItem.aogb());
        items.Add(AnimationDelayItem.aqte());
        items.Add(AnimationTimingItem.lhn());
        items.Add(AnimationIterationItem.aftl());
        items.Add(AnimationDirectionItem.voj());

        return items;
    }

    protected override PropertyBase<AnyValue> CreateFactory()
    {
        return new AnimationShorthandParser();
    }
}
