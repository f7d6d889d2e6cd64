/*
 * Parses the cue-before property into a BackgroundImageValue. It accepts either the keyword none
 * or a url; any other first token throws TokenException. Initial() yields the none value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class CueBeforeProperty : PropertyBase<BackgroundImageValue>
{
    internal CueBeforeProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.CueBefore, firstValue, nextValues) { }
    private CueBeforeProperty() { }
    internal CueBeforeProperty(BackgroundImageValue value) : base(PropertyType.CueBefore, value) { }

    internal override BackgroundImageValue ParseValue(IList<ComponentValue2> values)
    {
        // Only the first declaration of the group built from values is examined.
        DeclarationGroup tokens = new DeclarationGroup(FirstValue(), values);
        ComponentValue2 value = tokens.FirstDeclaration();
        if ((value.GetTokenType() == TokenType.KeywordNone))
        {
            return BackgroundImageValue.None();
        }
        else if (value.GetTokenType() == TokenType.Url)
        {
            string url;
            // A url token must also pass CssUrlParser.Check, which returns the url string stored
            // in the value. A failing url throws with the url token itself, while a wrong token
            // type throws with FirstValue() instead.
            if (new CssUrlParser().Check(value, out url))
            {
                return new BackgroundImageValue(value, url);
            }
            else
            {
                throw new TokenException(value);
            }
        }
        else
        {
            throw new TokenException(FirstValue());
        }
    }

    protected override PropertyBase<BackgroundImageValue> CreateDefault()
    {
        return new CueBeforeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CueBeforeProperty Initial()
    {
        return new CueBeforeProperty(BackgroundImageValue.None());
    }
}
