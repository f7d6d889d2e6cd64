/*
 * Expands the tokens of an animation shorthand into separate animation sub-property components.
 * ParseValues walks the tokens once and classifies each by its kind and by the last component
 * taken, appending to the list it was given and raising UnexpectedTokenException for tokens out of
 * order. CreateItems supplies one default per sub-property.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

partial class AnimationParser : MultiValueProperty
{
    /// <summary>
    /// Tags the value as the animation property and hands the start token and value tokens to the
    /// base class.
    /// </summary>
    internal AnimationParser(Token startProperty, IList<Token> values) : 	base( PropertyType.Animation,  startProperty, values ) 	{ }

	/// <summary>
	/// Do not use!  parametreless ctor just for runtime usage.
	/// </summary>
	private AnimationParser() { }

    protected override ComponentList ParseValues(IList<Token> values, ComponentList previousValueRelatedParams)
    {
                // animation: << single-animation >> [, << single-animation >>]*
    // single-animation =
    //       || <duration>
    //       || <timing-function>
    //       || <delay>
    //       || <iteration-count>
    //       || <direction>
    //       || <fill-mode>
    //       || <name>
        if (previousValueRelatedParams.GetCount() == 0)
        {
            // An empty incoming list is rejected before any token is read, so callers must pass a
            // list that already holds components.
            throw new UnexpectedTokenException(this.Reader());
        }

        // state holds the kind of the last component taken; hasDuration records that a time was
        // already used as the duration, so a later time can become the delay.
        var state = State.Undefined;
        var hasDuration = false;
        foreach (var token in values)
        {
            // Token kinds with no case here are skipped without changing state.
            switch (token.Kind)
            {
                // A time at the start or after a name is the duration; after a timing function it
                // is the delay if a duration exists, else the duration. Example: 2s ease 1s gives
                // duration 2s, timing ease, delay 1s, while 2s 1s throws.
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    if (state == State.Undefined || state == State.Name) {
                        previousValueRelatedParams.Add(new AnimationDurationProperty(this.Reader(), new Token[] { token }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.TimingFunction) {
                        if (hasDuration)
                        {
                            previousValueRelatedParams.Add(new AnimationDelayProperty(this.Reader(), new Token[] { token }));
                            state = State.Delay;
                        }
                        else
                        {
                            previousValueRelatedParams.Add(new AnimationDurationProperty(this.Reader(), new Token[] { token }));
                            // state stays TimingFunction, so in ease 2s 1s the 1s is then taken as
                            // the delay.
                            hasDuration = true;
                        }
                    }
                    else {
                        throw new UnexpectedTokenException(token);
                    }
                    break;
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // A name is taken only as the very first component; a later none is read as
                    // the fill mode, and any later identifier throws.
                    if (state == State.Undefined)
                    {
                        previousValueRelatedParams.Add(new AnimationNameProperty(this.Reader(), new Token[] { token }));
                        state = State.Name;
                    }
                    else if (token.Kind == TokenType.KeywordNone)
                    {
                        previousValueRelatedParams.Add(new AnimationFillModeProperty(this.Reader(), new Token[] { token }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(token);
                    }
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A direction may follow any component except another direction.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        previousValueRelatedParams.Add(new AnimationDirectionProperty(this.Reader(), new Token[] { token }));
                        state = State.Direction;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(token);
                    }
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // An iteration count must come before the direction; after a count or a
                    // direction, another count throws.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay)
                    {
                        previousValueRelatedParams.Add(new AnimationIterationCountValue(this.Reader(), new Token[] { token }));
                        state = State.IterationCount;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(token);
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // Timing functions are allowed only at the start, after a name or after a
                    // duration.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        previousValueRelatedParams.Add(new AnimationTimingFunctionProperty(this.Reader(), new Token[] { token }));
                        state = State.TimingFunction;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(token);
                    }
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    // Fill-mode keywords are accepted after any earlier component.
                    if (state != State.FillMode)
                    {
                        previousValueRelatedParams.Add(new AnimationFillModeProperty(this.Reader(), new Token[] { token }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(token);
                    }
                    break;
            }

            // Fill mode ends parsing: remaining tokens are ignored unchecked, so in 2s none 1s the
            // 1s is dropped.
            if (state == State.FillMode)
            {
                break;
            }
        }

        // Returns the same list that came in, with the new components appended.
        return previousValueRelatedParams;
    }

    protected override ComponentList CreateItems()
    {
        // Seven defaults, one per sub-property, with the iteration count starting as infinite.
        ComponentList items = new ComponentList();

        items.Add(AnimationNameProperty.CreateDefault());
        items.Add(AnimationFillModeProperty.CreateDefault());
        items.Add(AnimationDurationProperty.CreateInitial());
        items.Add(AnimationDelayProperty.CreateDefault());
        items.Add(AnimationTimingFunctionProperty.Create());
        items.Add(AnimationIterationCountValue.CreateInfinite());
        items.Add(AnimationDirectionProperty.Initial);
        
        return items;
    }

	protected override CssPropertyValue<ValueListFormatter> CreateInstance()
	{
		return new AnimationParser();
	}
}
