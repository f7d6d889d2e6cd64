/*
 * Holds a CSS value of property type StringSet as a ValueList, built from parsed terms, from an
 * existing list, or empty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class StringSetValue : CssValue<ValueList>
{
    internal StringSetValue(CssTerm term, IList<CssTerm> terms) : base(PropertyType.StringSet, term, terms)
    {
    }

    internal StringSetValue(ValueList values) : base(PropertyType.StringSet, values)
    {
    }

    private StringSetValue()
    {
    }

    /// <summary>
    /// Wraps the given terms in a new ValueList.
    /// </summary>
    internal override ValueList __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
    {
        return new ValueList(terms);
    }

    /// <summary>
    /// Returns an instance made by the private parameterless constructor, which sets no property
    /// type or values itself.
    /// </summary>
    protected override CssValue<ValueList> __n5feceb66ffc86f38d952786c()
    {
        return new StringSetValue();
    }

    /// <summary>
    /// The value holds the list from ValueList.Create.
    /// </summary>
    public static StringSetValue CreateEmpty()
    {
        return new StringSetValue(ValueList.Create());
    }
}
