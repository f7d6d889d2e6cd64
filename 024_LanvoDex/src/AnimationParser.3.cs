/*
 * Turns the token list of an animation shorthand into a DeclarationList of component items.
 * ParseAnimations walks the tokens with a small state machine, so each component is accepted only
 * after the ones allowed to come before it. CreateDefaultItems builds one default item per
 * component. CreateParser returns a fresh instance made with the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// Represents parser of animation property.
/// </summary>
internal partial class AnimationParser : AnimationParserBase
{
    /// <summary>
    /// Binds this parser to PropertyType.Animation and hands the property token and its value
    /// tokens to the base class.
    /// </summary>
    internal AnimationParser(CssTerm token, IList<CssTerm> data) :
        base(PropertyType.Animation, token, data)
    { }

    /// <summary>
    /// Used only by CreateParser, which needs an instance without a token or data.
    /// </summary>
    private AnimationParser() { }

    /// <summary>
    /// Appends one item per recognized token to the given result and returns that same list. Every
    /// item carries the property token from GetToken() and wraps the single source token. Token
    /// types not named in the switch match no case and are skipped without changing the state.
    /// </summary>
    protected override DeclarationList ParseAnimations(
        IList<CssTerm> data, DeclarationList result)
    {
        // The incoming list must already hold items; an empty one is reported as a parse error on
        // the property token.
        if (result.GetCount() == 0)
        {
            throw new CssParseException(GetToken());
        }

        // Records the last component added, so the switch can reject a token that comes after a
        // later component.
        State state = State.Undefined;
        // Lets a second time value be read as the delay only after a duration has been taken.
        bool hasDuration = false;
        foreach (CssTerm token in data)
        {
            TokenType type = token.GetTokenType();
            switch (type)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first identifier or none, seen before any other component, becomes
                    // the animation name.
                    if (state == State.Undefined)
                    {
                        result.Add(new NameItem(GetToken(), new[] { token }));
                        state = State.Name;
                    }
                    else if (type == TokenType.KeywordNone)
                    {
                        // A none that follows another component is taken as the fill mode instead
                        // of a name.
                        result.Add(new FillModeItem(GetToken(), new[] { token }));
                        state = State.FillMode;
                    }
                    else
                    {
                        // A plain identifier is a name, and a name is allowed only in first
                        // position.
                        throw new CssParseException(token);
                    }
                    break;

                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // The first time value is the duration. A time after a timing function becomes
                    // the delay, or the duration if none was seen yet.
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                            result.Add(new AnimationDurationProperty(GetToken(), new[] { token }));
                            state = State.Duration;
                            hasDuration = true;
                            break;
                        case State.TimingFunction:
                            if (hasDuration)
                            {
                                result.Add(new DelayItem(GetToken(), new[] { token }));
                                state = State.Delay;
                            }
                            else
                            {
                                // The state stays TimingFunction here, so in "ease 2s 1s" the 2s
                                // becomes the duration and the 1s becomes the delay.
                                result.Add(new AnimationDurationProperty(GetToken(), new[] { token }));
                                hasDuration = true;
                            }
                            break;
                        default:
                            throw new CssParseException(token);
                    }
                    break;

                case TokenType.KeywordBackwards:
                case TokenType.KeywordForwards:
                case TokenType.KeywordBoth:
                    // A fill mode keyword is accepted after any component except another fill
                    // mode.
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                        case State.IterationCount:
                        case State.Direction:
                            result.Add(new FillModeItem(GetToken(), new[] { token }));
                            state = State.FillMode;
                            break;
                        default:
                            throw new CssParseException(token);
                    }
                    break;

                case TokenType.KeywordNormal:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                case TokenType.KeywordReverse:
                    // A direction must come before any fill mode; a second direction is rejected.
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                        case State.IterationCount:
                            result.Add(new DirectionItem(GetToken(), new[] { token }));
                            state = State.Direction;
                            break;
                        default:
                            throw new CssParseException(token);
                    }
                    break;

                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count is rejected once a direction or fill mode has been read,
                    // or after another count.
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                        case State.TimingFunction:
                        case State.Delay:
                            result.Add(new IterationCountItem(GetToken(), new[] { token }));
                            state = State.IterationCount;
                            break;
                        default:
                            throw new CssParseException(token);
                    }
                    break;

                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordLinear:
                case TokenType.KeywordCubicBezier:
                    // A timing function may follow only a name or a duration. With "2s 1s ease",
                    // for example, the 1s is rejected before the ease is reached.
                    switch (state)
                    {
                        case State.Undefined:
                        case State.Name:
                        case State.Duration:
                            result.Add(new TimingFunctionItem(GetToken(), new[] { token }));
                            state = State.TimingFunction;
                            break;
                        default:
                            throw new CssParseException(token);
                    }
                    break;
            }

            // Fill mode ends parsing, so any tokens after it are left unread.
            if (state == State.FillMode)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Creates one default item for each of the seven components.
    /// </summary>
    protected override DeclarationList CreateDefaultItems()
    {
        DeclarationList result = new DeclarationList();
        result.Add(NameItem.CreateDefault());
        result.Add(FillModeItem.CreateDefault());
        result.Add(AnimationDurationProperty.CreateDefault());
        result.Add(DelayItem.CreateDefault());
        result.Add(TimingFunctionItem.CreateDefault());
        result.Add(IterationCountItem.CreateDefault());
        result.Add(DirectionItem.CreateDefault());
        return result;
    }

    /// <summary>
    /// Returns a new, empty parser made with the private constructor.
    /// </summary>
    protected override PropertyBase<IPropertyValue> CreateParser()
    {
        return new AnimationParser();
    }
}
