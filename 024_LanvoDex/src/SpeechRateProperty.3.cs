/*
 * Parses the speech-rate property into a SpeechRateValue that holds either a length or a
 * SpeechRate keyword. CreateValue picks the path from the type of the first token. The Number path
 * goes through CssLengthParser, and every other token type goes through the enum parser. Create
 * builds the default from SpeechRateValue.sdq().
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class SpeechRateProperty : PropertyBase2<SpeechRateValue>
{
    internal SpeechRateProperty(CssToken name, IList<CssToken> values) : base(PropertyType.SpeechRate, name, values) { }
    internal SpeechRateProperty(SpeechRateValue value) : base(PropertyType.SpeechRate, value) { }
    private SpeechRateProperty() { }

    internal override SpeechRateValue CreateValue(IList<CssToken> values)
    {
        ValueReader source = new ValueReader(izg(), values);
        TokenType type = source.addn().yjq();
        switch (type)
        {
            // A Number token is tried as a length; the parser reports success through its bool
            // result and the out value, and a false result throws with the offending token.
            case TokenType.Number:
                CssLength iv;
                if (new CssLengthParser(true).__n5feceb66ffc86f38d952786c(source.addn(), out iv))
                    return new SpeechRateValue(source.addn(), iv);
                else
                    throw new CssParseException(source.addn());
            // Every non-Number token type, not just identifiers, is tried as a SpeechRate name, so
            // an unknown word or a wrong token type ends in CssParseException.
            default:
                LanvoDex.General.Paper.Css.Model.SpeechRate rate;
                if (new EnumParser<SpeechRate>().__n5feceb66ffc86f38d952786c(source.addn(), out rate))
                    return new SpeechRateValue(source.addn(), rate);
                else
                    throw new CssParseException(source.addn());
        }
    }
    protected override PropertyBase2<SpeechRateValue> CreateEmpty()
    {
        return new SpeechRateProperty();
    }
    public static SpeechRateProperty Create()
    {
        return new SpeechRateProperty(SpeechRateValue.sdq());
    }
}
