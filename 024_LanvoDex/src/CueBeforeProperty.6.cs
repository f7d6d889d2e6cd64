/*
 * Represents the cue-before property with a CueValue taken from the first token returned by
 * PropertyValueReader. A url token becomes a CueValue that carries the url string extracted by
 * UrlParser. The none keyword maps to CueValue.tyh(), which CreateDefault also uses.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CueBeforeProperty : PropertyBase<CueValue>
{
    internal CueBeforeProperty(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.CueBefore, source, tokens)
    { }

    private CueBeforeProperty()
        : base() { }

    internal CueBeforeProperty(CueValue value)
        : base(PropertyType.CueBefore, value)
    { }

    internal override CueValue Parse(IList<ComponentValue> tokens)
    {
        PropertyValueReader reader = new PropertyValueReader(ium(), tokens);
        ComponentValue token = reader.acmi();

        // A url that UrlParser rejects throws with that token, while any token type other than url
        // or none throws with ium().
        switch (token.xvm())
        {
            case TokenType.Url:
                string url;
                if (new UrlParser().__n5feceb66ffc86f38d952786c(token, out url))
                {
                    return new CueValue(token, url);
                }
                else
                    throw new InvalidValueException(token);
            case TokenType.KeywordNone:
                return CueValue.tyh();
            default:
                throw new InvalidValueException(ium());
        }
    }

    protected override PropertyBase<CueValue> CreateInstance()
    {
        return new CueBeforeProperty();
    }

    public static CueBeforeProperty CreateDefault()
    {
        return new CueBeforeProperty(CueValue.tyh());
    }

}
