/*
 * Splits the terms of an 'animation' shorthand into typed sub-property values by walking the
 * tokens once with a small state machine. A position state records the last sub-property filled,
 * and each token type is accepted only from the states listed in its case, so order in the
 * shorthand decides meaning; a misplaced token raises ParseErrorException carrying that token.
 * Each accepted token is appended to the caller's list as its own value object built on the whole
 * property's token stream.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

///<summary>
///a 'Animation' shorthand parser.
///</summary>
internal partial class AnimationListParser : ListParserBase
{
    #region construction
    ///<summary>
    ///a constructor function. 
    ///</summary>
    ///<param name="propertyConvertCollection">the token stream of the property.</param>
    ///<param name="termList">a list which is used to save content of a term.</param>
    internal AnimationListParser(CssTokenStream propertyConvertCollection, IList<CssTokenStream> termList)
        : base(PropertyType.Animation, propertyConvertCollection, termList)
    {

    }

    /// <summary>
    /// Used by CreateParser below to produce a fresh instance without a token stream.
    /// </summary>
    private AnimationListParser() { }
    #endregion

    #region protected methods

    ///<summary>
    ///a method to break a term which has been founded in CSS stylesheet to multi-item which can fill in 'Animation' series properties.
    ///Reading stops once a fill mode has been found; unknown tokens are skipped.
    ///</summary>
    ///<param name="terms"> a term list which can be used to break value item. </param>
    ///<param name="realTermList">a value list which has been broken.</param>
    protected override AnimationList ParseAnimationTokens(IList<CssTokenStream> terms, AnimationList realTermList)
    {
        // The list passed in must already hold at least one item; an empty list stops parsing
        // before any term is read and reports the property's own token stream.
        if (realTermList.GetCount() == 0)
        {
            throw new ParseErrorException(GetTokenStream());
        }

        // position records the last sub-property assigned and decides how the next token is read;
        // hasDuration separates the first time value, the duration, from a later one, the delay.
        State position = State.Undefined;
        bool hasDuration = false;
        foreach (CssTokenStream term in terms)
        {
            TokenType tp = term.GetTokenType();
            switch (tp)
            {
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    // A time value as the first token or right after the name is the duration; for
                    // 2s 1s the 1s finds position Duration and throws.
                    if (State.Undefined == position || State.Name == position)
                    {
                        realTermList.Add(new AnimationDurationProperty(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.Duration;
                        hasDuration = true;
                    }
                    else if (State.TimingFunction == position)
                    {
                        // Worked example for ease 2s 1s: ease sets TimingFunction, 2s arrives with
                        // no duration yet and becomes the duration while position stays
                        // TimingFunction, then 1s becomes the delay.
                        if (hasDuration)
                        {
                            realTermList.Add(new AnimationDelayValue(GetTokenStream(), new CssTokenStream[] { term }));
                            position = State.Delay;
                        }
                        else
                        {
                            realTermList.Add(new AnimationDurationProperty(GetTokenStream(), new CssTokenStream[] { term }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        throw new ParseErrorException(term);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // Direction keywords are accepted from every state except Direction and
                    // FillMode, so a second direction throws and afterwards only a fill mode can
                    // still be placed.
                    if (State.Undefined == position ||
                        State.Name == position ||
                        State.Duration == position ||
                        State.TimingFunction == position ||
                        State.Delay == position ||
                        State.IterationCount == position)
                    {
                        realTermList.Add(new AnimationDirectionValue(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.Direction;
                    }
                    else
                    {
                        throw new ParseErrorException(term);
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function may only follow the name or the duration; after a delay,
                    // iteration count or direction it throws.
                    if (State.Undefined == position ||
                        State.Name == position ||
                        State.Duration == position)
                    {
                        realTermList.Add(new AnimationTimingFunctionValue(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.TimingFunction;
                    }
                    else
                    {
                        throw new ParseErrorException(term);
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    // Fill mode is allowed from any earlier state and is the last one the parser
                    // accepts.
                    if (State.Undefined == position ||
                        State.Name == position ||
                        State.Duration == position ||
                        State.TimingFunction == position ||
                        State.Delay == position ||
                        State.IterationCount == position ||
                        State.Direction == position)
                    {
                        realTermList.Add(new AnimationFillModeValue(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.FillMode;
                    }
                    else
                    {
                        throw new ParseErrorException(term);
                    }
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An integer or infinite is the iteration count and must come before direction
                    // and fill mode.
                    if (State.Undefined == position ||
                        State.Name == position ||
                        State.Duration == position ||
                        State.TimingFunction == position ||
                        State.Delay == position)
                    {
                        realTermList.Add(new AnimationIterationCountValue(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.IterationCount;
                    }
                    else
                    {
                        throw new ParseErrorException(term);
                    }
                    break;
                case TokenType.KeywordNone:
                case TokenType.Ident:
                    // An identifier or none is the animation name only as the first recognised
                    // token; a later none is read as a fill mode, which also ends the loop, and a
                    // later identifier throws.
                    if (State.Undefined == position)
                    {
                        realTermList.Add(new AnimationNameValue(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.Name;
                    }
                    else if (term.GetTokenType() == TokenType.KeywordNone)
                    {
                        realTermList.Add(new AnimationFillModeValue(GetTokenStream(), new CssTokenStream[] { term }));
                        position = State.FillMode;
                    }
                    else
                    {
                        throw new ParseErrorException(term);
                    }
                    break;
                // Token types without a case leave position unchanged and are skipped without
                // error.
                default:
                    break;
            }

            // Once a fill mode is placed the remaining terms are ignored; this break leaves the
            // foreach, not the switch.
            if (State.FillMode == position)
            {
                break;
            }
        }

        // The caller's own list is returned, now extended with the parsed values.
        return realTermList;
    }

    ///<summary>
    ///a method to create the list of default animation values. 
    ///</summary>
    ///<returns>a default animation list.</returns>
    protected override AnimationList GetDefaultAnimations()
    {
        // One default value per sub-property, seven in all.
        AnimationList animations = new AnimationList();
        animations.Add(AnimationNameValue.CreateDefault());
        animations.Add(AnimationFillModeValue.CreateDefault());
        animations.Add(AnimationDurationProperty.CreateDefault());
        animations.Add(AnimationDelayValue.CreateDefault());
        animations.Add(AnimationTimingFunctionValue.CreateDefault());
        animations.Add(AnimationIterationCountValue.CreateDefault());
        animations.Add(AnimationDirectionValue.CreateDefault());
        return animations;
    }

    ///<summary>
    ///CreateInstance
    ///</summary>
    protected override PropertyBase<BackgroundValue> CreateParser()
    {
        return new AnimationListParser();
    }
    #endregion
}
