/*
 * Holds the rest-after value. ComputeValue builds a CssValueParser over the tokens, calls Parse,
 * and wraps the parsed values in a RestValue. CreateInstance gives the base a blank object, and
 * InitialValue starts from RestValue's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class RestAfterProperty : PropertyBase<RestValue>
{
    internal RestAfterProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.RestAfter, token, values)
    {
    }

    internal RestAfterProperty(RestValue value) :
        base(PropertyType.RestAfter, value)
    {
    }

    private RestAfterProperty()
    {
    }

    internal override RestValue ComputeValue(IList<CssToken> values)
    {
        CssValueParser conditionConjunction = new CssValueParser(GetToken(), values);
        // The parser is asked for its values only after Parse has been called on it.
        conditionConjunction.Parse();

        return new RestValue(conditionConjunction.GetValues());
    }

    protected override PropertyBase<RestValue> CreateInstance()
    {
        return new RestAfterProperty();
    }

    public static RestAfterProperty InitialValue()
    {
        return new RestAfterProperty(RestValue.CreateDefault());
    }
}
