/*
 * Parses the speech rate property from its current token into a SpeechRateValue holding either a
 * length-style measurement or a SpeechRate keyword, and throws CssParseException when neither
 * fits. Instance presets SpeechRateValue.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateParser : TypedProperty<SpeechRateValue>
{
    internal SpeechRateParser(TokenReader css, IList<TokenReader> list)
        : base(PropertyType.SpeechRate, css, list)
    {
    }

    internal SpeechRateParser(SpeechRateValue value)
        : base(PropertyType.SpeechRate, value)
    {
    }

    private SpeechRateParser()
        : base()
    {
    }

    internal override SpeechRateValue Header(IList<TokenReader> value)
    {
        var site = new ValueParser2(GetContext(), value);

        var valueType = site.Current().GetTokenType();

        // A Number token is only tried as a length. If LengthParser rejects it, the else-if keeps
        // the keyword parse from running, and control falls through to the exception.
        if (valueType == TokenType.Number)
        {
            var unit = new LengthParser(true);
            if (unit.TryParse(site.Current(), out LengthValue measurement))
            {
                return new SpeechRateValue(site.Current(), measurement);
            }
        }
        else if (new EnumParser<SpeechRate>().TryParse(site.Current(), out SpeechRate result))
        {
            return new SpeechRateValue(site.Current(), result);
        }

        // Reached for a rejected number or for a token that matches no SpeechRate name.
        throw new CssParseException(site.Current());
    }

    protected override TypedProperty<SpeechRateValue> CreateEmpty()
    {
        return new SpeechRateParser();
    }

    public static SpeechRateParser Instance()
    {
        return new SpeechRateParser(SpeechRateValue.Default());
    }
}
