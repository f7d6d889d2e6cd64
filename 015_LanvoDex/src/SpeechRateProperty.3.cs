/*
 * Declares the speech-rate CSS property, whose value is either a number or a SpeechRate keyword.
 * Header reads the current token of a TokenStream built from the property name and tokens, picks a
 * branch by its token type and wraps the result in a PropertyValue. CreateEmpty supplies a bare
 * instance, and CreateDefault uses PropertyValue.CreateDefault().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class SpeechRateProperty : TypedProperty<PropertyValue>
{
    internal SpeechRateProperty(TokenReader value, IList<TokenReader> list)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeechRate, value, list)
    {
    }

    internal SpeechRateProperty(PropertyValue initial) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeechRate, initial)
    {
    }

    private SpeechRateProperty()
    {
    }

    internal override PropertyValue Header(IList<TokenReader> list)
    {
        var box = new TokenStream(GetPropertyName(), list);

        // A Number token that LengthParser(true) rejects throws at this point and is never tried
        // as a keyword.
        if (box.Current().GetTokenType() == TokenType.Number)
        {
            CssLength2 percentage;
            if (new LengthParser(true).TryParse(box.Current(), out percentage))
            {
                return new PropertyValue(box.Current(), percentage);
            }

            throw new CssParseException(box.Current());
        }

        LanvoDex.General.Paper.Css.Model.SpeechRate rate;
        if (new ValueParser<LanvoDex.General.Paper.Css.Model.SpeechRate>().TryParse(box.Current(), out rate))
        {
            return new PropertyValue(box.Current(), rate);
        }

        // Any token that is neither an accepted number nor a known keyword ends parsing with a
        // CssParseException that carries the token.
        throw new CssParseException(box.Current());
    }

    protected override TypedProperty<PropertyValue> CreateEmpty()
    {
        return new SpeechRateProperty();
    }

    public static new SpeechRateProperty CreateDefault()
    {
        return new SpeechRateProperty(PropertyValue.CreateDefault());
    }
}
