/*
 * Represents the StringSet property, whose value is a ContentValueList built from the property's
 * tokens by ParseValue. The private constructor serves CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class StringSetProperty : CssPropertyValue<ContentValueList>
{
    internal StringSetProperty(Token token, IList<Token> values)
        : base(PropertyType.StringSet, token, values)
    {
    }

    internal StringSetProperty(ContentValueList value)
        : base(PropertyType.StringSet, value)
    {
    }

    private StringSetProperty()
    {
    }

    internal override ContentValueList ParseValue(IList<Token> values)
    {
        return new ContentValueList(values);
    }

    protected override CssPropertyValue<ContentValueList> CreateInstance()
    {
        return new StringSetProperty();
    }

    public static StringSetProperty Initial
    {
        // Each read creates a new property and list, so no instance is shared between callers.
        get { return new StringSetProperty(ContentValueList.Create()); }
    }
}
