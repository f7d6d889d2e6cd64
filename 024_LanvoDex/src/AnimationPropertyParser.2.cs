/*
 * Parses the token list of an animation shorthand into typed sub-property values in a single pass,
 * with a state that only moves forward through name, duration, timing function, delay, iteration
 * count and direction. Each accepted token is wrapped in its property-value object and appended to
 * the caller-supplied declaration list, which is then returned. A token that arrives after its
 * slot has passed raises CssParseException, and a fill-mode keyword ends parsing at once.
 * GetInitialValues supplies the seven defaults, and Create hands out fresh instances through the
 * parameterless constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationPropertyParser: ShorthandPropertyBase
{
    internal AnimationPropertyParser(CssTerm pToken, IList<CssTerm> pTokens): base(PropertyType.Animation, pToken, pTokens)
    {

    }

    /// <summary>
    /// Used by Create to build a fresh instance without a token.
    /// </summary>
    private AnimationPropertyParser()
    {

    }

    /// <summary>
    /// pParts is both input and output: new values are appended to it and the same list is
    /// returned. Each value is built from GetToken() and a one-element array holding the matched
    /// token.
    /// </summary>
    protected override CssDeclarationList ParseAnimations(IList<CssTerm> pValue, CssDeclarationList pParts)
    {
        // An empty pParts list is rejected before any token is read, and the error is reported at
        // the shorthand's own token.
        if (pParts.GetCount() == 0)
        {
            throw new CssParseException(GetToken());
        }

        // currentState records the last slot filled. Each case accepts its token only while the
        // state is at an earlier slot, so slots must appear in order and a slot cannot be filled
        // twice.
        State currentState = State.Undefined;
        // hasDuration lets a time that follows a timing function become the duration when none was
        // given yet, so that a later time is still read as the delay.
        bool hasDuration = false;

        foreach (var pToken in pValue)
        {
            switch (pToken.GetTokenType()){
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // The first time value is the duration when at most a name came before it,
                    // e.g. "fade 1s".
                    if (currentState == State.Undefined || currentState == State.Name)
                    {
                        currentState = State.Duration;
                        pParts.Add(new DurationPropertyValue(GetToken(), new[] { pToken }));
                        hasDuration = true;

                        continue;
                    }

                    // For "ease 2s 1s", ease sets TimingFunction, then 2s lands here as the
                    // duration without changing the state, and 1s falls through to the delay
                    // branch below.
                    if (currentState == State.TimingFunction && !hasDuration)
                    {
                        pParts.Add(new DurationPropertyValue(GetToken(), new[] { pToken }));
                        hasDuration = true;

                        continue;
                    }

                    // A second time is the delay, e.g. "fade 1s 2s" gives duration 1s and delay
                    // 2s. A third time finds the state at Delay and throws.
                    if (currentState == State.Duration || currentState == State.TimingFunction)
                    {
                        currentState = State.Delay;
                        pParts.Add(new DelayPropertyValue(GetToken(), new[] { pToken }));

                        continue;
                    }

                    throw new CssParseException(pToken);
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function must come before any delay. At Delay or any later slot it
                    // throws.
                    if (currentState == State.Undefined || currentState == State.Name || currentState == State.Duration)
                    {
                        currentState = State.TimingFunction;
                        pParts.Add(new TimingFunctionPropertyValue(GetToken(), new[] { pToken }));

                        continue;
                    }

                    throw new CssParseException(pToken);
                // An integer or infinite is the iteration count and is accepted from any state
                // before IterationCount, so "fade 1s 3" is valid without a delay.
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    if (currentState == State.Undefined ||
                        currentState == State.Name ||
                        currentState == State.Duration ||
                        currentState == State.TimingFunction ||
                        currentState == State.Delay)
                    {
                        currentState = State.IterationCount;
                        pParts.Add(new IterationCountPropertyValue(GetToken(), new[] { pToken }));

                        continue;
                    }

                    throw new CssParseException(pToken);
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // Direction keywords are accepted in any state up to and including the
                    // iteration-count slot.
                    if (currentState == State.Undefined ||
                        currentState == State.Name ||
                        currentState == State.Duration ||
                        currentState == State.TimingFunction ||
                        currentState == State.Delay ||
                        currentState == State.IterationCount)
                    {
                        currentState = State.Direction;
                        pParts.Add(new DirectionPropertyValue(GetToken(), new[] { pToken }));

                        continue;
                    }

                    throw new CssParseException(pToken);
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (currentState == State.Undefined ||
                        currentState == State.Name ||
                        currentState == State.Duration ||
                        currentState == State.TimingFunction ||
                        currentState == State.Delay ||
                        currentState == State.IterationCount ||
                        currentState == State.Direction)
                    {
                        // A fill mode ends parsing: the list is returned at once and any remaining
                        // tokens are not examined.
                        pParts.Add(new FillModePropertyValue(GetToken(), new[] { pToken }));

                        return pParts;
                    }

                    throw new CssParseException(pToken);
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // An identifier or none becomes the name only when it fills the first slot.
                    if (currentState == State.Undefined)
                    {
                        currentState = State.Name;
                        pParts.Add(new NamePropertyValue(GetToken(), new[] { pToken }));

                        continue;
                    }

                    // After the first slot, none is taken as the fill mode and ends parsing the
                    // way forwards or both do. Any other identifier there throws.
                    if (pToken.GetTokenType() == TokenType.KeywordNone)
                    {
                        pParts.Add(new FillModePropertyValue(GetToken(), new[] { pToken }));

                        return pParts;
                    }

                    throw new CssParseException(pToken);
                // Token types not listed above are skipped without changing the state.
                default:
                    continue;
            }
        }

        return pParts;
    }
    /// <summary>
    /// Supplies one default per sub-property. The order of this list differs from the order used
    /// while parsing.
    /// </summary>
    protected override CssDeclarationList GetInitialValues()
    {
        return new CssDeclarationList()
        {
            NamePropertyValue.GetInitialValue(), 
            FillModePropertyValue.GetInitialValue(), 
            DurationPropertyValue.GetInitialValue(), 
            DelayPropertyValue.GetInitialValue(),
            TimingFunctionPropertyValue.GetInitialValue(),
            IterationCountPropertyValue.GetInitialValue(), 
            DirectionPropertyValue.GetInitialValue()
        };
    }

    /// <summary>
    /// Factory the base uses to obtain a new parser instance.
    /// </summary>
    protected override CssPropertyBase<IPropertyBase> Create()
    {
        return new AnimationPropertyParser();
    }
}
