/*
 * Splits the terms of an animation shorthand into separate declarations for name, duration, timing
 * function, delay, iteration count, direction and fill mode, and supplies their defaults.
 * ParseAnimation reads the terms once with a small state machine. The state records the last
 * component assigned, and each token kind is accepted only in the states that may come before it;
 * in any other state a CssParseException is thrown. Declarations are appended to the caller's
 * list, and that same list is returned. GetInitialValues gives one default per sub-property, and
 * CreateRule returns a new parser.
 */
using System.Collections.Generic;

internal partial class AnimationParser : CssListPropertyBase
{
    /// <summary>
    /// Fixes the property type to Animation and passes the source text and raw tokens to the base
    /// as they are.
    /// </summary>
    internal AnimationParser(CssTerm sourceText, IList<CssTerm> rawTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Animation, sourceText, rawTokens)
    {
    }

    /// <summary>
    /// Used by CreateRule to make a new instance.
    /// </summary>
    private AnimationParser()
    {
    }

    protected override DeclarationList ParseAnimation(IList<CssTerm> terms, DeclarationList declarations)
    {
        // The caller must pass a list that already holds at least one declaration. An empty list
        // throws, and the exception carries the whole source text rather than a single token.
        if (declarations.Count() == 0)
        {
            throw new CssParseException(this.GetSourceText());
        }

        // state holds the last component assigned. hasDuration tells a duration from a delay when
        // a time value follows a timing function.
        var state = AnimationParser.State.Undefined;
        var hasDuration = false;

        foreach (var token in terms)
        {
            var type = token.GetTokenType();

            switch (type)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    // The first identifier or none becomes the name. After that, none is read as
                    // the fill mode, which ends the loop. Any other identifier throws: in "slide
                    // fade", parsing fails on fade.
                    if (state == AnimationParser.State.Undefined)
                    {
                        declarations.Add(new AnimationNameDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.Name;
                    }
                    else if (type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
                    {
                        declarations.Add(new AnimationFillModeDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }

                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                    // A time before any timing function is the duration. After a timing function
                    // it is the delay if a duration was already seen, and otherwise the duration.
                    // In that case state stays TimingFunction, so the next time becomes the delay:
                    // "ease 2s 1s" gives duration 2s and delay 1s. A time straight after a
                    // duration, as in "2s 1s", throws.
                    if ((state == AnimationParser.State.Undefined) ||
                        (state == AnimationParser.State.Name))
                    {
                        declarations.Add(new AnimationDurationDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.Duration;
                        hasDuration = true;
                    }
                    else if (state == AnimationParser.State.TimingFunction && hasDuration)
                    {
                        declarations.Add(new AnimationDelayDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.Delay;
                    }
                    else if (state == AnimationParser.State.TimingFunction)
                    {
                        declarations.Add(new AnimationDurationDeclaration(this.GetSourceText(), new[] { token }));
                        hasDuration = true;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;

                case LanvoDex.General.Paper.Css.Parser.TokenType.Integer:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                    // A count or infinite is accepted in any state before IterationCount. A second
                    // count, or a count after a direction, throws.
                    if ((state == AnimationParser.State.Undefined) ||
                        (state == AnimationParser.State.Name) ||
                        (state == AnimationParser.State.Duration) ||
                        (state == AnimationParser.State.TimingFunction) ||
                        (state == AnimationParser.State.Delay))
                    {
                        declarations.Add(new AnimationIterationCountDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.IterationCount;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }

                    break;

                // Direction keywords
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                    // Accepted in any state up to and including IterationCount, so a second
                    // direction throws.
                    if ((state == AnimationParser.State.Undefined) ||
                        (state == AnimationParser.State.Name) ||
                        (state == AnimationParser.State.Duration) ||
                        (state == AnimationParser.State.TimingFunction) ||
                        (state == AnimationParser.State.Delay) ||
                        (state == AnimationParser.State.IterationCount))
                    {
                        declarations.Add(new AnimationDirectionDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.Direction;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;

                // Fill mode keywords
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordForwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBackwards:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBoth:
                    // Fill mode may follow any other component, and setting it stops the loop
                    // below.
                    if ((state == AnimationParser.State.Undefined) ||
                        (state == AnimationParser.State.Name) ||
                        (state == AnimationParser.State.Duration) ||
                        (state == AnimationParser.State.TimingFunction) ||
                        (state == AnimationParser.State.Delay) ||
                        (state == AnimationParser.State.IterationCount) ||
                        (state == AnimationParser.State.Direction))
                    {
                        declarations.Add(new AnimationFillModeDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.FillMode;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }
                    break;

                // Timing function keywords
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLinear:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEase:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEaseInOut:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCubicBezier:
                    // A timing function must come before any delay, count or direction. Only one
                    // is allowed: a second one throws because state is then TimingFunction.
                    if ((state == AnimationParser.State.Undefined) ||
                        (state == AnimationParser.State.Name) ||
                        (state == AnimationParser.State.Duration))
                    {
                        declarations.Add(new AnimationTimingFunctionDeclaration(this.GetSourceText(), new[] { token }));
                        state = AnimationParser.State.TimingFunction;
                    }
                    else
                    {
                        throw new CssParseException(token);
                    }

                    break;
                // Other token types are skipped and leave the state unchanged.
                default:
                    break;
            }

            // This break leaves the foreach, not the switch, so any terms after the fill mode are
            // never read.
            if (state == AnimationParser.State.FillMode)
            {
                break;
            }
        }

        // The list passed in, with the parsed declarations added after its existing entries.
        return declarations;
    }

    protected override DeclarationList GetInitialValues()
    {
        var result = new DeclarationList();
        // One default for each of the seven sub-properties that ParseAnimation can produce.
        result.Add(AnimationNameDeclaration.Default());
        result.Add(AnimationFillModeDeclaration.Default());
        result.Add(AnimationDurationDeclaration.Default());
        result.Add(AnimationDelayDeclaration.Default());
        result.Add(AnimationTimingFunctionDeclaration.Default());
        result.Add(AnimationIterationCountDeclaration.Default());
        result.Add(AnimationDirectionDeclaration.Default());
        return result;
    }

    protected override CssPropertyGeneric<CssPropertyValue> CreateRule()
    {
        // A new parser built with the private constructor, not a copy of this instance.
        return new AnimationParser();
    }
}
