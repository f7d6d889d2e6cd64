/*
 * Expands a Rest shorthand into two longhands, TopProperty2 and RestAfterProperty, each given one
 * token and this shorthand's name.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class RestProperty : PropertyBase
{
    internal RestProperty(TokenReader name, IList<TokenReader> tokens)
        : base(PropertyType.Rest, name, tokens)
    {
    }

    private RestProperty()
    {
    }

    protected override CssValueList ExpandRest(IList<TokenReader> tokens, CssValueList properties)
    {
        // Zero tokens throws, naming the property; a third token throws, naming that token.
        if (tokens.Count == 0)
        {
            throw new ParseException(GetName());
        }
        // One token [x] feeds both longhands; two tokens [a, b] give a to TopProperty2 and b to
        // RestAfterProperty.
        if (tokens.Count == 1)
        {
            properties.Add(new TopProperty2(GetName(), new TokenReader[] { tokens[0] }));
            properties.Add(new RestAfterProperty(GetName(), new TokenReader[] { tokens[0] }));
        }
        else if (tokens.Count == 2)
        {
            properties.Add(new TopProperty2(GetName(), new TokenReader[] { tokens[0] }));
            properties.Add(new RestAfterProperty(GetName(), new TokenReader[] { tokens[1] }));
        }
        else
        {
            throw new ParseException(tokens[2]);
        }
        // Returns the same list it was passed, now with two more entries.
        return properties;
    }

    /// <summary>
    /// Defaults come from each longhand's own factory, in the same order as the expansion.
    /// </summary>
    protected override CssValueList CreateDefaults()
    {
        CssValueList defaults = new CssValueList();
        defaults.Add(TopProperty2.CreateDefault());
        defaults.Add(RestAfterProperty.Initial());
        return defaults;
    }

    protected override ValueProperty<CssValueType> CreateProperty()
    {
        return new RestProperty();
    }
}
