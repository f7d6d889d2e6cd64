/*
 * Defines the string-set property, whose value is a ContentValue built from the full token list;
 * the default is an empty ContentValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class StringSetProperty : PropertyBase<ContentValue>
{
    internal StringSetProperty(CssValue3 name, IList<CssValue3> values) : base(PropertyType.StringSet, name, values)
    {
    }

    internal StringSetProperty(ContentValue value) : base(PropertyType.StringSet, value)
    {
    }

    private StringSetProperty()
    {
    }

    /// <summary>
    /// All tokens go unchanged to the ContentValue constructor, so any splitting into content items
    /// happens there and not in this property.
    /// </summary>
    internal override ContentValue CreateValue(IList<CssValue3> values)
    {
        return new ContentValue(values);
    }

    protected override PropertyBase<ContentValue> CreateEmpty()
    {
        return new StringSetProperty();
    }

    public static StringSetProperty CreateDefault()
    {
        return new StringSetProperty(ContentValue.CreateEmpty());
    }
}
