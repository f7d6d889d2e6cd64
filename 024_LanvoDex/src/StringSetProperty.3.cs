/*
 * Declares StringSet as a property whose value is a ValueList.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class StringSetProperty : PropertyBase<ValueList>
{
    internal StringSetProperty(CssToken name, IList<CssToken> values): base(PropertyType.StringSet, name, values) { }
    internal StringSetProperty(ValueList value): base(PropertyType.StringSet, value) { }
    
    private StringSetProperty() { }

    /// <summary>
    /// Hands the raw token list to the ValueList constructor.
    /// </summary>
    internal override ValueList CreateValue(IList<CssToken> tokens)
    {
        return new ValueList(tokens);
    }

    protected override PropertyBase<ValueList> CreateEmpty()
    {
        return new StringSetProperty();
    }

    /// <summary>
    /// Starts from an empty list, which ValueList renders as none.
    /// </summary>
    public static StringSetProperty Create()
    {
        return new StringSetProperty(ValueList.Create());
    }
}
