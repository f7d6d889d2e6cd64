/*
 * Defines the speech-rate property, whose value is either a keyword of the SpeechRate enum or a
 * number. CreateValue reads the token from a ValueReader and checks its token type. It sends
 * Number tokens to NumericValueParser and all other tokens to EnumParser, and if the chosen parse
 * fails it throws a CssParseException carrying the token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateProperty : PropertyBase<SpeechRateValue>
{
    internal SpeechRateProperty(CssValue3 name, IList<CssValue3> values) : base(PropertyType.SpeechRate, name, values)
    {
    }

    internal SpeechRateProperty(SpeechRateValue value) : base(PropertyType.SpeechRate, value)
    {
    }

    private SpeechRateProperty()
    {
    }

    /// <summary>
    /// A token whose type is not Number is tried only as a SpeechRate keyword and never reaches the
    /// numeric parser, so an unknown identifier throws rather than being read as a number. Each
    /// successful branch keeps the token alongside the parsed keyword or number in the
    /// SpeechRateValue.
    /// </summary>
    internal override SpeechRateValue CreateValue(IList<CssValue3> values)
    {
        ValueReader reader = new ValueReader(this.ivg(), values);
        TokenType xog = reader.acdd().xog();
        if (xog != TokenType.Number)
        {
            EnumParser<SpeechRate> parser = new EnumParser<SpeechRate>();
            SpeechRate rate;
            if (parser.__n5feceb66ffc86f38d952786c(reader.acdd(), out rate))
            {
                return new SpeechRateValue(reader.acdd(), rate);
            }
            throw new CssParseException(reader.acdd());
        }
        Angle number;
        if (new NumericValueParser(true).__n5feceb66ffc86f38d952786c(reader.acdd(), out number))
        {
            return new SpeechRateValue(reader.acdd(), number);
        }
        throw new CssParseException(reader.acdd());
    }

    protected override PropertyBase<SpeechRateValue> CreateEmpty()
    {
        return new SpeechRateProperty();
    }

    /// <summary>
    /// The default value comes from SpeechRateValue.rpx().
    /// </summary>
    public static SpeechRateProperty CreateDefault()
    {
        return new SpeechRateProperty(SpeechRateValue.rpx());
    }
}
