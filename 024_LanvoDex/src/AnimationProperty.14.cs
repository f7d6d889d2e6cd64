/*
 * Parses the tokens of the animation shorthand with a small state machine and appends one typed
 * value for each token it recognises to a list the caller passes in, then returns that same list.
 * The state records the last part placed. Each token is accepted only if it belongs to a part that
 * comes later in the order name, duration, timing function, delay, iteration count, direction,
 * fill mode; otherwise it throws. A fill-mode token ends parsing. CreateDefaultValues builds the
 * seven default parts, and CreateEmpty returns a blank instance made with the private constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// The animation shorthand property, which parses its tokens into a list of animation values.
/// </summary>
/// <seealso cref="CssPropertyBase" />
internal partial class AnimationProperty : CssPropertyBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AnimationProperty"/> class.
	/// </summary>
	/// <param name="initial">The initial value.</param>
	/// <param name="tokens">The collection with tokens.</param>
	internal AnimationProperty(CssToken initial, IList<CssToken> tokens) : base(PropertyType.Animation, initial, tokens)
	{
	}

    /// <summary>
    /// Parameterless constructor that CreateEmpty uses to make a blank instance.
    /// </summary>
    private AnimationProperty()
    {
    }

	/// <summary>
	/// Parses the specified tokens into the given list of animation values.
	/// </summary>
	/// <param name="tokens">The tokens.</param>
	/// <param name="current">The current list of animation values.</param>
	/// <returns>
	/// The list of animation values.
	/// </returns>
    protected override AnimationValueList ParseInto(IList<CssToken> tokens, AnimationValueList current)
    {
        // An empty list is rejected before any token is read, and the error carries the property
        // key. Parsed values are appended after whatever entries the list already holds.
        if (current.Count() == 0)
            throw new CssParseException(GetKey());

        // The state starts as Undefined, so any part may come first; hasDuration tells a later
        // time value whether to become the delay.
        var state = State.Undefined;
        var hasDuration = false;
        foreach (var token in tokens)
        {
            switch (token.GetTokenType())
            {
                // The first time value is the duration. A second one is taken as the delay when it
                // follows the duration or a timing function.
                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // Example "slide 2s ease 1s": slide sets Name, 2s becomes the duration, ease
                    // sets TimingFunction, and 1s then becomes the delay because hasDuration is
                    // true.
                    if (state == State.Undefined || state == State.Name)
                    {
                        current.Add(new DurationValue(GetKey(), new [] { token }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.Duration || state == State.TimingFunction)
                    {
                        // hasDuration is false here only when a timing function came before any
                        // time value. For "ease 2s", 2s becomes the duration and the state stays
                        // TimingFunction, so a following "1s" becomes the delay.
                        if (hasDuration)
                        {
                            current.Add(new DelayValue(GetKey(), new [] { token }));
                            state = State.Delay;
                        }
                        else
                        {
                            current.Add(new DurationValue(GetKey(), new [] { token }));
                            hasDuration = true;
                        }
                    }
                    else
                        throw new CssParseException(token);
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted only before any delay, iteration count,
                    // direction or fill mode has been placed.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                        current.Add(new TimingFunctionList(GetKey(), new [] { token }));
                    else
                        throw new CssParseException(token);

                    state = State.TimingFunction;
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count is allowed after any part up to the delay, but not after
                    // a direction or another iteration count.
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay)
                        current.Add(new IterationCountValue(GetKey(), new [] { token }));
                    else
                        throw new CssParseException(token);

                    state = State.IterationCount;
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                        current.Add(new DirectionValue(GetKey(), new [] { token }));
                    else
                        throw new CssParseException(token);

                    state = State.Direction;
                    break;
                // A plain identifier is taken as the name only when it is the first recognised
                // token. A later "none" is read as the fill mode, and any later identifier throws.
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    if (state == State.Undefined)
                    {
                        current.Add(new NameValue(GetKey(), new [] { token }));
                        state = State.Name;
                    }
                    else if (token.GetTokenType() == TokenType.KeywordNone)
                    {
                        current.Add(new FillModeValue(GetKey(), new [] { token }));
                        state = State.FillMode;
                    }
                    else
                        throw new CssParseException(token);
                    break;
                case TokenType.KeywordBoth:
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                    if (state == State.Undefined || state == State.Name || state == State.Duration || state == State.TimingFunction || state == State.Delay || state == State.IterationCount || state == State.Direction)
                        current.Add(new FillModeValue(GetKey(), new [] { token }));
                    else
                        throw new CssParseException(token);

                    state = State.FillMode;
                    break;
            }

            // Once a fill mode is placed, the loop stops and any remaining tokens are not read.
            // Token types with no case above are skipped without changing the state.
            if (state == State.FillMode)
                break;
        }

        return current;
    }

    /// <summary>
    /// Builds one default value for each of the seven parts, in this fixed order.
    /// </summary>
    protected override AnimationValueList CreateDefaultValues()
    {
        AnimationValueList result = new AnimationValueList();
        result.Add(NameValue.None());
        result.Add(FillModeValue.None());
        result.Add(DurationValue.Default());
        result.Add(DelayValue.Default());
        result.Add(TimingFunctionList.CreateDefault());
        result.Add(IterationCountValue.One());
        result.Add(DirectionValue.Normal());
        return result;
    }

	/// <summary>
	/// Creates an empty instance of the property.
	/// </summary>
	/// <returns>
	/// The new property instance.
	/// </returns>
	protected override PropertyBase<CssValue> CreateEmpty()
	{
		return new AnimationProperty();
	}
}
