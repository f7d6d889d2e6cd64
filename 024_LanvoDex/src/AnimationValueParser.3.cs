/*
 * Splits the values of an animation shorthand into separate sub-properties: name, duration, timing
 * function, delay, iteration count, direction and fill mode. ParseDeclarations walks the tokens
 * once with a small state machine and adds one sub-property per recognised token to the list it is
 * given. The state only moves forward through these groups, so token order matters.
 * CreateDefaultItems builds a list holding one default of each sub-property, and CreateInstance
 * supplies a new parser through the parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationValueParser : MultiValueCssProperty
{

    internal AnimationValueParser(CssValue2 sourceToken, IList<CssValue2> values)
        : base(PropertyType.Animation, sourceToken, values)
    {


    }
    private AnimationValueParser()
    {


    }
    protected override CssPropertyList ParseDeclarations(IList<CssValue2> values, CssPropertyList entity)
    {
        // The list passed in must already hold items; an empty one is rejected, and the error is
        // reported against the shorthand's own token rather than a single value.
        if (entity.GetCount() == 0)
        {
            throw new CssParseException(GetSourceToken());
        }
        // state records the last group accepted and decides which groups may follow; hasDuration
        // is tracked separately because a duration can arrive after a timing function without
        // moving the state on.
        State state = State.Undefined;
        bool hasDuration = false;
        foreach (CssValue2 value in values)
        {
            switch (value.GetTokenType())
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first identifier or 'none' becomes the name. A later 'none' is read
                    // as a fill mode, which ends the parse, and any later identifier throws, so
                    // 'spin fade' fails on 'fade'.
                    if (state == State.Undefined)
                    {
                        entity.Add(new TransitionName(GetSourceToken(), new CssValue2[] { value }));
                        state = State.Name;
                    }
                    else if (value.GetTokenType() == TokenType.KeywordNone)
                    {
                        entity.Add(new TransitionFillMode(GetSourceToken(), new CssValue2[] { value }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // The first time value is the duration. A second time straight after it
                    // throws, because a delay is only taken once a timing function has been seen:
                    // 'spin 1s ease 2s' gives duration 1s and delay 2s, while 'ease 1s 2s' adds
                    // duration 1s with the state still TimingFunction and then delay 2s.
                    if (state == State.Undefined || state == State.Name)
                    {
                        entity.Add(new TransitionDuration(GetSourceToken(), new CssValue2[] { value }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.TimingFunction)
                    {
                        if (hasDuration)
                        {
                            entity.Add(new TransitionDelay(GetSourceToken(), new CssValue2[] { value }));
                            state = State.Delay;
                        }
                        else
                        {
                            entity.Add(new TransitionDuration(GetSourceToken(), new CssValue2[] { value }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        entity.Add(new TransitionTimingFunction(GetSourceToken(), new CssValue2[] { value }));
                        state = State.TimingFunction;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count is accepted after any earlier group, but not twice and
                    // not after a direction, so '2 3' throws on 3.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay)
                    {
                        entity.Add(new TransitionIterationCount(GetSourceToken(), new CssValue2[] { value }));
                        state = State.IterationCount;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        entity.Add(new TransitionDirection(GetSourceToken(), new CssValue2[] { value }));
                        state = State.Direction;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount
                        || state == State.Direction)
                    {
                        entity.Add(new TransitionFillMode(GetSourceToken(), new CssValue2[] { value }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(value);
                    }
                    break;
                // These two token types are skipped without changing state, and token types not
                // listed in the switch fall through silently as well.
                case TokenType.KeywordForward:
                case TokenType.KeywordSlide:
                    break;
            }
            // A fill mode ends the parse and later tokens are never read, so in 'spin 1s forwards
            // reverse' the 'reverse' is ignored.
            if (state == State.FillMode)
            {
                break;
            }
        }

        return entity;
    }
    /// <summary>
    /// Seven entries, one default per sub-property, added in a fixed order that differs from the
    /// parse order.
    /// </summary>
    protected override CssPropertyList CreateDefaultItems()
    {
        CssPropertyList entity = new CssPropertyList();
        entity.Add(TransitionName.CreateDefault());
        entity.Add(TransitionFillMode.CreateDefault());
        entity.Add(TransitionDuration.CreateDefault());
        entity.Add(TransitionDelay.CreateDefault());
        entity.Add(TransitionTimingFunction.CreateDefault());
        entity.Add(TransitionIterationCount.CreateDefault());
        entity.Add(TransitionDirection.CreateDefault());
        return entity;
    }


    #region ValueWrap
    /// <summary>
    /// Builds the parser through the private parameterless constructor rather than from tokens.
    /// </summary>
    protected override CssProperty<CssProperty2> CreateInstance()
    {
        return new AnimationValueParser();
    }
    #endregion
}
