/*
 * Expands the animation shorthand into its separate animation longhand declarations.
 * ParseDeclarations walks the tokens once. It uses the component the last token was assigned to,
 * and whether a duration has been seen, to decide which longhand each token becomes and to reject
 * tokens that come out of order. CreateDefaultDeclarations supplies one default per longhand, and
 * CreateParser yields a fresh parser built through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents a parser for the css animation shorthand property.
/// </summary>
internal partial class AnimationParser : CssShorthandProperty
{
    /// <summary>
    /// Ties the parser to PropertyType.Animation and passes the token and token list to the base
    /// unchanged.
    /// </summary>
    internal AnimationParser(CssValue token, IList<CssValue> tokens)
        : base(PropertyType.Animation, token, tokens)
    {

    }

    /// <summary>
    /// Parameterless constructor used by CreateParser to hand out a fresh instance.
    /// </summary>
    private AnimationParser()
    {

    }

    /// <summary>
    /// Appends one longhand declaration for each recognized token to the given list and returns
    /// that same list. Tokens whose type matches no case are skipped and leave the state unchanged.
    /// Each case checks previous, so a component may only follow the components listed in its
    /// condition. A token out of that order throws CssParseException naming the token.
    /// </summary>
    protected override DeclarationList ParseDeclarations(IList<CssValue> tokens, DeclarationList declarations)
    {
        // A list with no entries is rejected before any token is read, so callers must pass a list
        // that already holds declarations.
        if (declarations.Count == 0)
        {
            throw new CssParseException(OriginatedFrom);
        }

        // previous records the component the last token was assigned to; hasDuration tells a delay
        // from a duration once a timing function has been seen.
        State previous = State.Undefined;
        bool hasDuration = false;

        foreach (var parameter in tokens)
        {
            switch (parameter.Type)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    {
                        // Only the first token can be the name, so "none" at the start becomes the
                        // name. A later "none" becomes the fill mode, and any later identifier
                        // throws.
                        if (previous == State.Undefined)
                        {
                            declarations.Add(new AnimationNameProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.Name;
                        }
                        else if (parameter.Type == TokenType.KeywordNone)
                        {
                            declarations.Add(new AnimationFillModeProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.FillMode;
                        }
                        else
                        {
                            throw new CssParseException(parameter);
                        }
                    }
                    break;
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    {
                        // A time at the start or right after the name is the duration. A second
                        // time directly after the duration throws, because Duration is not
                        // accepted here.
                        if (previous == State.Undefined || previous == State.Name)
                        {
                            declarations.Add(new AnimationDurationProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.Duration;
                            hasDuration = true;
                        }
                        else if (previous == State.TimingFunction)
                        {
                            // After a timing function, a time is the delay if a duration already
                            // exists, and otherwise the duration. Example: "ease 2s 1s" gives a
                            // timing function, then a duration with previous still TimingFunction,
                            // then 1s as the delay. "2s ease 1s" gives duration, timing function,
                            // delay.
                            if (hasDuration)
                            {
                                declarations.Add(new AnimationDelayProperty(OriginatedFrom, new CssValue[] { parameter }));
                                previous = State.Delay;
                            }
                            else
                            {
                                declarations.Add(new AnimationDurationProperty(OriginatedFrom, new CssValue[] { parameter }));
                                hasDuration = true;
                            }
                        }
                        else
                        {
                            throw new CssParseException(parameter);
                        }
                    }
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    {
                        // An iteration count may follow anything up to the delay, but not another
                        // count or a direction.
                        if (previous == State.Undefined || previous == State.Name || previous == State.Duration
                            || previous == State.TimingFunction || previous == State.Delay)
                        {
                            declarations.Add(new AnimationIterationCountProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.IterationCount;
                        }
                        else
                        {
                            throw new CssParseException(parameter);
                        }
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    {
                        // A timing function is accepted only before any delay, count, direction or
                        // second timing function.
                        if (previous == State.Undefined || previous == State.Name || previous == State.Duration)
                        {
                            declarations.Add(new AnimationTimingFunctionProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.TimingFunction;
                        }
                        else
                        {
                            throw new CssParseException(parameter);
                        }
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    {
                        // A direction may come after every component except another direction or
                        // the fill mode.
                        if (previous == State.Undefined || previous == State.Name || previous == State.Duration
                            || previous == State.TimingFunction || previous == State.Delay || previous == State.IterationCount)
                        {
                            declarations.Add(new AnimationDirectionProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.Direction;
                        }
                        else
                        {
                            throw new CssParseException(parameter);
                        }
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    {
                        // The fill mode is accepted after every other component.
                        if (previous == State.Undefined || previous == State.Name || previous == State.Duration
                            || previous == State.TimingFunction || previous == State.Delay || previous == State.IterationCount
                            || previous == State.Direction)
                        {
                            declarations.Add(new AnimationFillModeProperty(OriginatedFrom, new CssValue[] { parameter }));
                            previous = State.FillMode;
                        }
                        else
                        {
                            throw new CssParseException(parameter);
                        }
                    }
                    break;
            }

            // The fill mode ends parsing, and any tokens after it are ignored rather than checked.
            // For example, in "2s forwards 3" the 3 is never examined.
            if (previous == State.FillMode)
            {
                break;
            }
        }

        return declarations;
    }

    /// <summary>
    /// Builds the defaults from each longhand's CreateDefault, one entry for each of the seven
    /// longhands the parser can emit.
    /// </summary>
    protected override DeclarationList CreateDefaultDeclarations()
    {
        DeclarationList declarations = new DeclarationList();
        declarations.Add(AnimationNameProperty.CreateDefault());
        declarations.Add(AnimationFillModeProperty.CreateDefault());
        declarations.Add(AnimationDurationProperty.CreateDefault());
        declarations.Add(AnimationDelayProperty.CreateDefault());
        declarations.Add(AnimationTimingFunctionProperty.CreateDefault());
        declarations.Add(AnimationIterationCountProperty.CreateDefault());
        declarations.Add(AnimationDirectionProperty.CreateDefault());
        return declarations;
    }

    /// <summary>
    /// Returns a new, separate parser instance rather than this one.
    /// </summary>
    protected override CssProperty<IPropertyValue> CreateParser()
    {
        return new AnimationParser();
    }
}
