/*
 * Parses the component terms of the animation shorthand into one declaration item per recognized
 * token. Each token's longhand is chosen from its token type and from the kind of item that came
 * before it. A State value tracks the kind of the last item added. A flag remembers whether a
 * duration has been seen, so that a later time value can become a delay. The class also supplies
 * the default set of longhand items and a way to create a fresh parser instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 动画属性
/// </summary>
partial class AnimationValueParser : AnimationParserBase
{
    /// <summary>
    /// Ties the parser to PropertyType.Animation and passes the owning term and the shorthand's
    /// component terms to the base class.
    /// </summary>
    internal AnimationValueParser(CssTerm ownerBox, IList<CssTerm> components)
        : base(PropertyType.Animation, ownerBox, components)
    {
    }

    private AnimationValueParser() { }

    protected override DeclarationList ParseAnimationValues(IList<CssTerm> components, DeclarationList results)
    {
        // The incoming list must already hold at least one entry; an empty list is rejected with
        // an error on the owning term.
        if (results.Count == 0)
        {
            throw new UnexpectedTokenException(OwnerBox);
        }
        // state records the kind of the last item added, and hasDuration records whether a
        // duration item has been produced; together they decide how a later time value is read.
        State state = State.Undefined;
        bool hasDuration = false;
        foreach (CssTerm c in components)
        {
            TokenType token = c.TokenType;
            switch (token)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // The first identifier or none becomes the animation name. A later none
                    // becomes fill mode, and a later plain identifier is an error.
                    if (state == State.Undefined)
                    {
                        results.Add(new AnimationNameItem(OwnerBox, new CssTerm[] { c }));
                        state = State.Name;
                    }
                    else if (token == TokenType.KeywordNone)
                    {
                        results.Add(new AnimationFillModeItem(OwnerBox, new CssTerm[] { c }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(c);
                    }
                    break;
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    // A time value at the start or right after the name is the duration. Right
                    // after a timing function it is the delay if a duration exists, and otherwise
                    // the duration, with state left at TimingFunction so one more time value can
                    // still become the delay. Two time values in a row with no timing function
                    // between them throw.
                    if (state == State.Undefined || state == State.Name)
                    {
                        results.Add(new AnimationDurationItem(OwnerBox, new CssTerm[] { c }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.TimingFunction)
                    {
                        if (hasDuration)
                        {
                            results.Add(new AnimationDelayItem(OwnerBox, new CssTerm[] { c }));
                            state = State.Delay;
                        }
                        else
                        {
                            results.Add(new AnimationDurationItem(OwnerBox, new CssTerm[] { c }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        throw new UnexpectedTokenException(c);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // Only one direction is accepted, and none after a fill mode.
                    if (state == State.Direction || state == State.FillMode)
                    {
                        throw new UnexpectedTokenException(c);
                    }
                    results.Add(new AnimationDirectionItem(OwnerBox, new CssTerm[] { c }));
                    state = State.Direction;
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count may not repeat or follow a direction or fill mode.
                    if (state == State.IterationCount || state == State.Direction || state == State.FillMode)
                    {
                        throw new UnexpectedTokenException(c);
                    }
                    results.Add(new AnimationIterationCountItem(OwnerBox, new CssTerm[] { c }));
                    state = State.IterationCount;
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function must come before any delay, direction, iteration count,
                    // fill mode or second timing function.
                    if (state != State.Undefined && state != State.Name && state != State.Duration)
                    {
                        throw new UnexpectedTokenException(c);
                    }
                    results.Add(new AnimationTimingFunctionItem(OwnerBox, new CssTerm[] { c }));
                    state = State.TimingFunction;
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (state == State.FillMode)
                    {
                        throw new UnexpectedTokenException(c);
                    }
                    results.Add(new AnimationFillModeItem(OwnerBox, new CssTerm[] { c }));
                    state = State.FillMode;
                    break;
            }
            // Reaching a fill mode ends the scan, so terms after it are never examined; terms
            // whose token type matches no case above are skipped without error. For example, fade
            // 2s ease-in 1s infinite alternate forwards yields name, duration, timing function,
            // delay, iteration count, direction and fill mode, stopping at forwards.
            if (state == State.FillMode)
            {
                break;
            }
        }
        return results;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        // Builds one default item for each of the seven longhands, in the fixed order name, fill
        // mode, duration, delay, timing function, iteration count, direction.
        var animationResults = new DeclarationList();
        animationResults.Add(AnimationNameItem.CreateDefault());
        animationResults.Add(AnimationFillModeItem.CreateDefault());
        animationResults.Add(AnimationDurationItem.CreateDefault());
        animationResults.Add(AnimationDelayItem.CreateDefault());
        animationResults.Add(AnimationTimingFunctionItem.CreateDefault());
        animationResults.Add(AnimationIterationCountItem.CreateDefault());
        animationResults.Add(AnimationDirectionItem.CreateDefault());

        return animationResults;
    }

    protected override PropertyBase<CssRestValue> CreateParser()
    {
        // Uses the private parameterless constructor, so the new instance is created without being
        // handed an owner term or components.
        return new AnimationValueParser();
    }
}

#region animation
partial class AnimationValueParser
{
    /// <summary>
    /// Values are only compared for equality, so member order carries no meaning.
    /// </summary>
    enum State
    {
        Undefined,
        Duration,
        Direction,
        TimingFunction,
        IterationCount,
        Delay,
        Name,
        FillMode
    }
}
#endregion
