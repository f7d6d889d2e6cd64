/*
 * Parses the tokens of an animation shorthand into its sub-values, using a State that only moves
 * forward through name, duration, timing function, delay, iteration count, direction and fill
 * mode. Each accepted token is wrapped in its own sub-value object and added to the given sprⅺ,
 * and a token that arrives out of order raises apy. The override ᜁ lists the seven sub-value kinds
 * that parsing can add, and CreateEmpty builds a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationProperty : sprᤤ
{
    /// <summary>
    /// The member order matters: later checks compare states with &lt;=, so a token kind is
    /// accepted only while parsing has not yet moved past its slot.
    /// </summary>
    enum State
    {
        Undefined,

        Name,
        Duration,
        TimingFunction,
        Delay,
        IterationCount,
        Direction,
        FillMode,
    }

    internal AnimationProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.Animation, token, tokens)
    {
    }

    private AnimationProperty() { }

    /// <summary>
    /// Walks the tokens once and returns the same maps it was given, with entries added; token
    /// types not named in the switch are skipped and leave the state unchanged.
    /// </summary>
    protected override sprⅺ ᜀ(IList<TokenReader> values, sprⅺ maps)
    {
        // Parsing is refused with apy built from ᜊ() when maps.ᜁ() returns zero, before any token
        // is read.
        if (maps.ᜁ() == 0)
        {
            throw new apy(ᜊ());
        }

        State state = State.Undefined;
        bool hasDuration = false;
        IEnumerator<TokenReader> enumerator = values.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                TokenReader value = enumerator.Current;
                TokenType type = value.ᜅ();
                switch (type)
                {
                    // An identifier or none becomes the name only as the first accepted token; a
                    // later none is read as the fill mode, and a later identifier throws.
                    case TokenType.Ident:
                    case TokenType.KeywordNone:
                        if (state == State.Undefined)
                        {
                            maps.Add(new aqp(ᜊ(), new TokenReader[] { value }));
                            state = State.Name;
                        }
                        else if (value.ᜅ() == TokenType.KeywordNone)
                        {
                            maps.Add(new sprK(ᜊ(), new TokenReader[] { value }));
                            state = State.FillMode;
                        }
                        else
                        {
                            throw new apy(value);
                        }
                        break;

                    // The first time value is the duration and the second is the delay. The delay
                    // is accepted straight after the duration or a timing function, so both "1s 2s"
                    // and "1s ease 2s" are accepted.
                    case TokenType.ValueMs:
                    // A duration after a timing function leaves the state at TimingFunction, so in
                    // "ease 1s 2s" the 1s becomes the duration through the third branch and the 2s
                    // becomes the delay through the second.
                    case TokenType.ValueS:
                        if (state == State.Undefined || state == State.Name)
                        {
                            maps.Add(new sprἡ(ᜊ(), new TokenReader[] { value }));
                            state = State.Duration;
                            hasDuration = true;
                        }
                        else if ((state == State.Duration || state == State.TimingFunction) && hasDuration)
                        {
                            maps.Add(new bfc(ᜊ(), new TokenReader[] { value }));
                            state = State.Delay;
                        }
                        else if (state == State.TimingFunction)
                        {
                            maps.Add(new sprἡ(ᜊ(), new TokenReader[] { value }));
                            hasDuration = true;
                        }
                        else
                        {
                            throw new apy(value);
                        }
                        break;

                    case TokenType.KeywordLinear:
                    case TokenType.KeywordEase:
                    case TokenType.KeywordEaseIn:
                    case TokenType.KeywordEaseOut:
                    case TokenType.KeywordEaseInOut:
                    case TokenType.KeywordCubicBezier:
                        // TimingFunction is not among the allowed states, so a second timing
                        // function throws, as does one after a delay or anything later.
                        if (state == State.Undefined || state == State.Name || state == State.Duration)
                        {
                            maps.Add(new sprᣙ(ᜊ(), new TokenReader[] { value }));
                            state = State.TimingFunction;
                        }
                        else
                        {
                            throw new apy(value);
                        }
                        break;

                    case TokenType.Integer:
                    case TokenType.KeywordInfinite:
                        // Because the check is <= Delay, "2s 3 alternate" passes: 2s sets
                        // Duration, 3 moves to IterationCount, and alternate is still allowed;
                        // "alternate 3" throws on the 3.
                        if (state <= State.Delay)
                        {
                            maps.Add(new anp(ᜊ(), new TokenReader[] { value }));
                            state = State.IterationCount;
                        }
                        else
                        {
                            throw new apy(value);
                        }
                        break;

                    case TokenType.KeywordNormal:
                    case TokenType.KeywordReverse:
                    case TokenType.KeywordAlternate:
                    case TokenType.KeywordAlternateReverse:
                        if (state <= State.IterationCount)
                        {
                            maps.Add(new spr᭮(ᜊ(), new TokenReader[] { value }));
                            state = State.Direction;
                        }
                        else
                        {
                            throw new apy(value);
                        }
                        break;

                    case TokenType.KeywordForwards:
                    case TokenType.KeywordBackwards:
                    case TokenType.KeywordBoth:
                        if (state <= State.Direction)
                        {
                            maps.Add(new sprK(ᜊ(), new TokenReader[] { value }));
                            state = State.FillMode;
                        }
                        else
                        {
                            throw new apy(value);
                        }
                        break;
                }

                // Fill mode is the last slot, so the loop stops here and any further tokens are
                // left unread.
                if (state == State.FillMode)
                {
                    break;
                }
            }
        }
        finally
        {
            // Disposing in finally releases the enumerator even when apy is thrown partway through
            // the walk.
            if (enumerator != null)
            {
                enumerator.Dispose();
            }
        }

        return maps;
    }

    /// <summary>
    /// Builds a new list holding the value of ᜁ() from each of the seven sub-value classes that ᜀ
    /// can add.
    /// </summary>
    protected override sprⅺ ᜁ()
    {
        sprⅺ list = new sprⅺ();
        list.Add(aqp.ᜁ());
        list.Add(sprK.ᜁ());
        list.Add(sprἡ.ᜁ());
        list.Add(bfc.ᜁ());
        list.Add(sprᣙ.ᜁ());
        list.Add(anp.ᜁ());
        list.Add(spr᭮.ᜁ());
        return list;
    }

    /// <summary>
    /// Returns an instance made by the private parameterless constructor, which carries no token
    /// data.
    /// </summary>
    protected override TypedProperty<ff> CreateEmpty()
    {
        return new AnimationProperty();
    }
}
