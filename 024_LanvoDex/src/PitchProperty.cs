/*
 * Parses the pitch CSS property from a list of component values into a PitchValue. It accepts
 * either one of five pitch keywords or a number whose unit is Hz or Khz. Any other input throws
 * CssParseException. Instance() builds a default property from PitchValue.nqi().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
internal class PitchProperty : CssProperty<PitchValue>
{
    internal PitchProperty(ComponentValue2 token, System.Collections.Generic.IList<ComponentValue2> values) : base(PropertyType.Pitch, token, values)
    {
    }
    private PitchProperty()
    {
    }
    internal PitchProperty(PitchValue value) : base(PropertyType.Pitch, value)
    {
    }

    internal override PitchValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        CssTokenReader tokenManager = new CssTokenReader(ilz(), values);
        // The token type only picks the branch. Each branch then passes aaow() to its own parser,
        // either the keyword parser or the number parser.
        var lookAhead = tokenManager.aaow().wit();
        switch (lookAhead)
        {
            case TokenType.KeywordXLow:
            case TokenType.KeywordLow:
            case TokenType.KeywordMedium:
            case TokenType.KeywordHigh:
            case TokenType.KeywordXHigh:
                Pitch pitch;
                // A keyword token type can still fail to map to the Pitch enum, and that failure
                // also ends in CssParseException.
                if (new KeywordParser<Pitch>().__n5feceb66ffc86f38d952786c(tokenManager.aaow(), out pitch))
                {
                    return new PitchValue(tokenManager.aaow(), pitch);
                }
                throw new CssParseException(tokenManager.aaow());
            default:
                // A token that is not a keyword must parse as a number, and then only its unit
                // decides the result. For example, 120 with Hz or 2 with Khz is kept, while any
                // other unit from iwm() falls through to the throw.
                CssAngle freq;
                if (!new NumberParser().__n5feceb66ffc86f38d952786c(tokenManager.aaow(), out freq))
                {
                    throw new CssParseException(tokenManager.aaow());
                }
                if (freq.iwm() == CssUnitType.Hz)
                {
                    return new PitchValue(tokenManager.aaow(), freq);
                }
                if (freq.iwm() == CssUnitType.Khz)
                {
                    return new PitchValue(tokenManager.aaow(), freq);
                }
                throw new CssParseException(tokenManager.aaow());
        }
    }

    protected override CssProperty<PitchValue> __n5feceb66ffc86f38d952786c()
    {
        return new PitchProperty();
    }
    /// <summary>
    /// Returns a new property each call, built around PitchValue.nqi().
    /// </summary>
    public static PitchProperty Instance()
    {
        return new PitchProperty(PitchValue.nqi());
    }
}
