/*
 * Declares the speech-rate property. Its value is either a numeric rate read by CssValueParser or
 * a SpeechRate keyword read by ValueReader. Parsing looks only at the first value token, and the
 * default is the medium rate.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeechRateDeclaration : CssPropertyValue<SpeechRateValue>
{
    internal SpeechRateDeclaration(Token name, IList<Token> tokens) : base(PropertyType.SpeechRate, name, tokens)
    {
    }

    internal SpeechRateDeclaration(SpeechRateValue value) : base(PropertyType.SpeechRate, value)
    {
    }

    private SpeechRateDeclaration()
    {
    }

    /// <summary>
    /// The branch is chosen by the first value's token kind. A Number token must parse with
    /// CssValueParser(true) or the call throws; it never falls back to keyword matching. Any other
    /// token is matched against SpeechRate names, and an unknown keyword throws with that token.
    /// </summary>
    internal override SpeechRateValue ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        if (values.FirstValue.Kind == TokenType.Number)
        {
            CssLength length;
            if (new CssValueParser(true).TryParse(values.FirstValue, out length))
            {
                return new SpeechRateValue(values.FirstValue, length);
            }
            throw new UnexpectedTokenException(values.FirstValue);
        }
        SpeechRate rate;
        if (new ValueReader<SpeechRate>().TryParse(values.FirstValue, out rate))
        {
            return new SpeechRateValue(values.FirstValue, rate);
        }
        throw new UnexpectedTokenException(values.FirstValue);
    }

    protected override CssPropertyValue<SpeechRateValue> CreateInstance()
    {
        return new SpeechRateDeclaration();
    }

    /// <summary>
    /// Supplies the medium rate when no speech-rate declaration is given.
    /// </summary>
    public static SpeechRateDeclaration CreateDefault()
    {
        return new SpeechRateDeclaration(SpeechRateValue.CreateMedium());
    }
}
