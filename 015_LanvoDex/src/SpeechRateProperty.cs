/*
 * Represents the speech-rate property, whose value is either a number or a SpeechRate keyword,
 * wrapped in a SpeechRateValue together with its token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateProperty : TypedStyleProperty<SpeechRateValue>
{
    internal SpeechRateProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
         : base(PropertyType.SpeechRate, token, tokens)
    {
    }
    
    internal SpeechRateProperty(SpeechRateValue value)
         : base(PropertyType.SpeechRate, value)
    {
    }
    
    private SpeechRateProperty()
    {
    }

    internal override SpeechRateValue TypedValue(IList<TokenReader> tokens)
    {
        var reader = new SingleValueReader(PropertyKind(), tokens);
        var tokenType = reader.Token().GetTokenType();
        // A number token is read as a length with LengthParser(true); if that fails, the error is
        // thrown here and the keyword parse below is never tried.
        if (tokenType == TokenType.Number)
        {
            CssLength length;
            if (new LengthParser(true).TryParse(reader.Token(), out length))
            {
                return new SpeechRateValue(reader.Token(), length);
            }

            throw new CssParseException(reader.Token());
        }
        SpeechRate rate;
        // Any other token must parse as a SpeechRate enum member; otherwise a CssParseException
        // points at that token.
        if (new EnumParser<SpeechRate>().TryParse(reader.Token(), out rate))
        {
            return new SpeechRateValue(reader.Token(), rate);
        }
        
        throw new CssParseException(reader.Token());
    }
    
    protected override TypedStyleProperty<SpeechRateValue> CreateInstance()
    {
        
        return new SpeechRateProperty();
    }
    
    public static SpeechRateProperty Default()
    {
        
        return new SpeechRateProperty(SpeechRateValue.CreateDefault());
    }
}
