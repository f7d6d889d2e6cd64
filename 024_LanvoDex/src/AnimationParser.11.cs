/*
 * Parses the tokens of a CSS animation shorthand into typed components appended to a value list,
 * using a one-way state machine. Each accepted token is wrapped in a component built from
 * GetModel(). The state records the last component kind taken, so later tokens may only fill slots
 * that come after it, in the order name, duration, timing function, delay, iteration count,
 * direction and fill mode. DefaultComponents supplies one default of each of the seven kinds, and
 * CreateEmpty makes a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class AnimationParser : ListPropertyParser
{
    internal AnimationParser(ValueDescriptor model, IList<ValueDescriptor> errors)
        : base(PropertyType.Animation, model, errors)
    {
    }

    /// <summary>
    /// Used by CreateEmpty to make a blank instance.
    /// </summary>
    private AnimationParser()
    {
    }

    /// <summary>
    /// Walks the descriptors in errors in order, appends components to list and returns that same
    /// list. Tokens whose type has no case here are skipped without changing state. A token that
    /// arrives in a state that forbids it throws RuleException naming that token.
    /// </summary>
    protected override ValueList ParseAnimation(IList<ValueDescriptor> errors, ValueList list)
    {
        // The list must already hold at least one entry; an empty list is rejected before any
        // token is read.
        if (list.GetCount() == 0)
        {
            throw new RuleException(GetModel());
        }

        State state = State.Undefined;
        // Records that a duration was taken, so that the next time value after a timing function
        // becomes the delay.
        bool hasDuration = false;

        foreach (var item in errors)
        {
            TokenType token = item.GetTokenType();

            switch (token)
            {
                case TokenType.Ident:
                case TokenType.KeywordNone:
                    // Only the first token can be a name. A later none is read as fill mode, and a
                    // later identifier throws.
                    if (state == State.Undefined)
                    {
                        list.Add(new NameComponent(GetModel(), new[] { item }));
                        state = State.Name;
                    }
                    else if (token == TokenType.KeywordNone)
                    {
                        list.Add(new FillModeComponent(GetModel(), new[] { item }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new RuleException(item);
                    }

                    break;

                case TokenType.ValueMs:
                case TokenType.ValueS:
                    // Example: in "fade 1s ease 2s", 1s becomes the duration after the name, ease
                    // the timing function and 2s the delay. A time right after a duration, as in
                    // "1s 2s", throws.
                    if (state == State.Undefined || state == State.Name)
                    {
                        list.Add(new DurationComponent(GetModel(), new[] { item }));
                        state = State.Duration;
                        hasDuration = true;
                    }
                    else if (state == State.TimingFunction)
                    {
                        if (hasDuration)
                        {
                            list.Add(new DelayComponent(GetModel(), new[] { item }));
                            state = State.Delay;
                        }
                        else
                        {
                            // The state stays TimingFunction here, so in "ease 1s 2s" 1s is the
                            // duration and 2s then becomes the delay.
                            list.Add(new DurationComponent(GetModel(), new[] { item }));
                            hasDuration = true;
                        }
                    }
                    else
                    {
                        throw new RuleException(item);
                    }

                    break;

                case TokenType.Integer:
                case TokenType.KeywordInfinite:
                    // IterationCount is not in this list, so a second count throws, as does a
                    // count after a direction or fill mode.
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay)
                    {
                        list.Add(new IterationCountComponent(GetModel(), new[] { item }));
                        state = State.IterationCount;
                    }
                    else
                    {
                        throw new RuleException(item);
                    }

                    break;

                case TokenType.KeywordNormal:
                case TokenType.KeywordAlternate:
                case TokenType.KeywordReverse:
                case TokenType.KeywordAlternateReverse:
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount)
                    {
                        list.Add(new DirectionComponent(GetModel(), new[] { item }));
                        state = State.Direction;
                    }
                    else
                    {
                        throw new RuleException(item);
                    }

                    break;

                case TokenType.KeywordForwards:
                case TokenType.KeywordBackwards:
                case TokenType.KeywordBoth:
                    if (state == State.Undefined || state == State.Name || state == State.Duration
                        || state == State.TimingFunction || state == State.Delay || state == State.IterationCount
                        || state == State.Direction)
                    {
                        list.Add(new FillModeComponent(GetModel(), new[] { item }));
                        state = State.FillMode;
                    }
                    else
                    {
                        throw new RuleException(item);
                    }

                    break;

                case TokenType.KeywordLinear:
                case TokenType.KeywordEase:
                case TokenType.KeywordEaseIn:
                case TokenType.KeywordEaseOut:
                case TokenType.KeywordEaseInOut:
                case TokenType.KeywordCubicBezier:
                    // TimingFunction is not in this list, so a second timing function throws, as
                    // does one after a delay or count.
                    if (state == State.Undefined || state == State.Name || state == State.Duration)
                    {
                        list.Add(new TimingFunctionComponent(GetModel(), new[] { item }));
                        state = State.TimingFunction;
                    }
                    else
                    {
                        throw new RuleException(item);
                    }

                    break;
            }

            // A fill mode ends the walk, and any tokens after it are not read.
            if (state == State.FillMode)
            {
                break;
            }
        }

        return list;
    }

    protected override ValueList DefaultComponents()
    {
        // The defaults are added in a different order from the parse order.
        var list = new ValueList();
        list.Add(NameComponent.CreateDefault());
        list.Add(FillModeComponent.CreateDefault());
        list.Add(DurationComponent.CreateDefault());
        list.Add(DelayComponent.CreateDefault());
        list.Add(TimingFunctionComponent.CreateDefault());
        list.Add(IterationCountComponent.CreateDefault());
        list.Add(DirectionComponent.CreateDefault());

        return list;
    }

    protected override Property<AnimationValue> CreateEmpty()
    {
        return new AnimationParser();
    }
}
