/*
 * Holds a pitch value taken from the first value token: either one of five named levels or a
 * frequency in Hz or kHz. The initial value is medium.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchProperty2 : CssPropertyValue<PitchProperty>
{
    internal PitchProperty2(Token declaration, IList<Token> tokens)
        : base(PropertyType.Pitch, declaration, tokens)
    {
    }

    private PitchProperty2()
    {
    }

    internal PitchProperty2(PitchProperty sample)
        : base(PropertyType.Pitch, sample)
    {
    }

    internal override PitchProperty ParseValue(IList<Token> tokens)
    {
        CssLength number;
        Pitch pitch;
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        // Only the first token's kind is inspected; this method never reads any later token.
        TokenType type = values.FirstValue.Kind;

        switch (type)
        {
            // For the five level keywords, ValueReader<Pitch> maps the token to a Pitch; a keyword
            // it cannot map is reported.
            case TokenType.KeywordXLow:
            case TokenType.KeywordLow:
            case TokenType.KeywordMedium:
            case TokenType.KeywordHigh:
            case TokenType.KeywordXHigh:
                if (new ValueReader<Pitch>().TryParse(values.FirstValue, out pitch))
                {
                    return new PitchProperty(values.FirstValue, pitch);
                }
                throw new UnexpectedTokenException(values.FirstValue);
            default:
                // Every other token must parse as a CssLength whose unit is Hz or kHz. A number in
                // any other unit, such as px, is rejected just like a token that does not parse.
                if (new CssValueParser().TryParse(values.FirstValue, out number))
                {
                    if (number.Unit() == CssUnitType.Hz || number.Unit() == CssUnitType.Khz)
                    {
                        return new PitchProperty(values.FirstValue, number);
                    }
                }
                throw new UnexpectedTokenException(values.FirstValue);
        }
    }

    protected override CssPropertyValue<PitchProperty> CreateInstance()
    {
        return new PitchProperty2();
    }

    public static PitchProperty2 CreateInitial()
    {
        // The initial value comes from PitchProperty.CreateMedium.
        return new PitchProperty2(PitchProperty.CreateMedium());
    }
}
