/*
 * Splits the space-separated terms of an animation shorthand into its longhands: name, duration,
 * timing function, delay, iteration count, direction and fill mode. It walks the terms once,
 * keeping a state value that records the last longhand seen. Each accepted term becomes its own
 * single-term longhand object, appended to the caller's list. A term whose kind may not follow the
 * current state raises CssParseException. DefaultAnimationList supplies one default per longhand,
 * and CreateFactory returns a bare instance built by the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Implementation of AnimationProperty class
/// 
/// animation Specification URL:http://dev.w3.org/csswg/css3-animations/#animation-prop
/// </summary>
internal partial class AnimationProperty : FontPropertyBase
{
    #region C'tors
    /// <summary>
    /// Instance with no terms, created by CreateFactory.
    /// </summary>
    private AnimationProperty() { }

    internal AnimationProperty(CssTerm property, IList<CssTerm> values)
        : base(PropertyType.Animation, property, values)
    {
    }
    #endregion

    #region Methods

    /// <summary>
    /// Appends to the list it is given and returns that same list. The checks in each branch make
    /// longhands come roughly in the order name, duration, timing function, delay, iteration count,
    /// direction, fill mode, so "spin 2s ease 1s 3 alternate forwards" yields seven entries in that
    /// order.
    /// </summary>
    protected override CssValueList ParseAnimation(IList<CssTerm> values, CssValueList nullValue)
    {
        // The list must already hold at least one entry; an empty list fails before any term is
        // read.
        if (nullValue.GetCount() == 0) throw new CssParseException(PropertyType);
        State states = State.Undefined;
        // Kept apart from the state because a timing function can come before the first time and
        // leave the state at TimingFunction with no duration read yet.
        bool hasDuration = false;
        foreach (CssTerm valueNode in values)
        {
            TokenType tokenType = valueNode.GetTokenType();
            // A term whose token type matches no case adds nothing and leaves the state unchanged.
            switch (tokenType)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the very first term can be a name, so a leading "none" is taken as the
                    // animation name, not as a fill mode.
                    if (State.Undefined == states)
                    {
                        nullValue.Add(new AnimationNameProperty(PropertyType, new CssTerm[] { valueNode }));
                        states = State.Name;
                    }
                    else
                    {
                        // After the first term, a second identifier such as the "fade" in "spin
                        // fade" throws; only "none" is accepted, and it is read as the fill mode.
                        if (TokenType.KeywordNone != tokenType) throw new CssParseException(valueNode);
                        nullValue.Add(new AnimationFillModeProperty(PropertyType, new CssTerm[] { valueNode }));
                        states = State.FillMode;
                    }
                    break;
                case TokenType.ValueS:
                case TokenType.ValueMs:
                    // The first time is the duration. After a duration or timing function a later
                    // time is the delay, so "ease 2s" gives a duration of 2s.
                    // For "2s 1s 3s", the third time throws.
                    if (State.Undefined == states || State.Name == states)
                    {
                        nullValue.Add(new AnimationDurationProperty(PropertyType, new CssTerm[] { valueNode }));
                        states = State.Duration;
                        hasDuration = true;
                    }
                    else
                    {
                        // A time that comes after a delay, iteration count or direction is
                        // rejected.
                        if (State.Duration != states && State.TimingFunction != states) throw new CssParseException(valueNode);
                        if (hasDuration)
                        {
                            nullValue.Add(new AnimationDelayProperty(PropertyType, new CssTerm[] { valueNode }));
                            states = State.Delay;
                        }
                        else
                        {
                            // The state stays TimingFunction here, so a further time becomes the
                            // delay.
                            nullValue.Add(new AnimationDurationProperty(PropertyType, new CssTerm[] { valueNode }));
                            hasDuration = true;
                        }
                    }
                    break;
                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // A timing function is accepted only once and only before any delay, so "2s 1s
                    // ease" throws.
                    if (State.Undefined != states && State.Name != states && State.Duration != states) throw new CssParseException(valueNode);
                    nullValue.Add(new AnimationTimingFunctionProperty(PropertyType, new CssTerm[] { valueNode }));
                    states = State.TimingFunction;
                    break;
                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // Only one iteration count is allowed, and not after a direction, so "2 3"
                    // throws.
                    if (State.Undefined != states && State.Name != states && State.Duration != states
                        && State.TimingFunction != states && State.Delay != states) throw new CssParseException(valueNode);
                    nullValue.Add(new AnimationIterationCountProperty(PropertyType, new CssTerm[] { valueNode }));
                    states = State.IterationCount;
                    break;
                case TokenType.KeywordNormal:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordAlternateReverse:
                    // A second direction throws.
                    if (State.Undefined != states && State.Name != states && State.Duration != states
                        && State.TimingFunction != states && State.Delay != states
                        && State.IterationCount != states) throw new CssParseException(valueNode);
                    nullValue.Add(new AnimationDirectionProperty(PropertyType, new CssTerm[] { valueNode }));
                    states = State.Direction;
                    break;
                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    // Fill-mode keywords may follow any other longhand.
                    if (State.Undefined != states && State.Name != states && State.Duration != states
                        && State.TimingFunction != states && State.Delay != states
                        && State.IterationCount != states && State.Direction != states) throw new CssParseException(valueNode);
                    nullValue.Add(new AnimationFillModeProperty(PropertyType, new CssTerm[] { valueNode }));
                    states = State.FillMode;
                    break;
            }
            // Reaching fill mode ends the loop, so later terms are not read: "spin forwards 2s"
            // records no duration.
            if (State.FillMode == states) break;
        }
        return nullValue;
    }

    protected override CssValueList DefaultAnimationList()
    {
        // Builds a new list on each call with one default per longhand, in the order name, fill
        // mode, duration, delay, timing function, iteration count, direction, which differs from
        // the order ParseAnimation appends in.
        var list = new CssValueList();
        list.Add(AnimationNameProperty.DefaultNameValue);
        list.Add(AnimationFillModeProperty.DefaultFillModeValue);
        list.Add(AnimationDurationProperty.DefaultDurationValue);
        list.Add(AnimationDelayProperty.DefaultDelayValue);
        list.Add(AnimationTimingFunctionProperty.DefaultTimingFunctionValue);
        list.Add(AnimationIterationCountProperty.DefaultIterationCountValue);
        list.Add(AnimationDirectionProperty.DefaultDirectionValue);

        return list;
    }

    protected override PropertyBase<ShorthandValue> CreateFactory()
    {
        return new AnimationProperty();
    }
    #endregion
}
