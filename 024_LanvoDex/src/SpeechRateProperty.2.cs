/*
 * Parses speech-rate into a SpeechRateValue that holds either a numeric length or a SpeechRate
 * keyword. The choice depends on the token type of the first declaration in a DeclarationGroup.
 * Any other token, or a token that the chosen reader rejects, raises TokenException on that
 * declaration.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'speech-rate' the syntax refer to the css spec:"speech-rate "http://www.w3.org/TR/CSS21/aural.html#propdef-speech-rate".
/// </summary>
internal class SpeechRateProperty : PropertyBase<SpeechRateValue>
{
    internal SpeechRateProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.SpeechRate, source, values)
    {
    }

    internal SpeechRateProperty(SpeechRateValue val)
        : base(PropertyType.SpeechRate, val)
    {
    }

    private SpeechRateProperty()
    {
    }

    internal override SpeechRateValue Parse(IList<ComponentValue2> slots)
    {
        DeclarationGroup group = new DeclarationGroup(this.Source, slots);
        TokenType type = group.FirstDeclaration.SourceType;

        // Only the first declaration is examined. A Number token goes to ExpressionReader, and
        // every other type is tried as a keyword.
        switch (type)
        {
            case TokenType.Number:
                CssLength length;
                // ExpressionReader is built with true on each call. A number that it cannot turn
                // into a CssLength is an error and does not fall back to keyword matching.
                if (!new ExpressionReader(true).TryParse(group.FirstDeclaration, out length))
                {
                    throw new TokenException(group.FirstDeclaration);
                }
                return new SpeechRateValue(group.FirstDeclaration, length);
            default:
                SpeechRate rate;
                if (new EnumMatcher<SpeechRate>().TryParse(group.FirstDeclaration, out rate))
                {
                    return new SpeechRateValue(group.FirstDeclaration, rate);
                }

                throw new TokenException(group.FirstDeclaration);
        }

    }

    protected override PropertyBase<SpeechRateValue> CreateFactory()
    {
        return new SpeechRateProperty();
    }

    public static SpeechRateProperty Create
    {
        get
        {
            return new SpeechRateProperty(SpeechRateValue.Create);
        }
    }
}
