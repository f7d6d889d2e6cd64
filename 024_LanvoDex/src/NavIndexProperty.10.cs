/*
 * Parses a navigation index as a number that must be greater than zero, starting from an auto
 * default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class NavIndexProperty:PropertyBase<CssValue2>
{
    internal NavIndexProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex,value,terms){}
    /// <summary>
    /// Private, so code outside this class gets a ready-made value only through InitialValue.
    /// </summary>
    private NavIndexProperty(CssValue2 value):base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex,value){}
    private NavIndexProperty(){}
    internal override CssValue2 ParseValue(IList<CssValue3> terms)
    {
        ValueReader termParser=new ValueReader(ValueToken,terms);
        CssValue2 result=new CssValue2(termParser.peek());
        // Zero and negatives are rejected: "0" or "-3" throws, naming the first term, while "2"
        // passes.
        if(result.NumberValue().Value<=0f)
        {
            throw new CssParseException(termParser.peek());
        }
        return result;
    }
    protected override PropertyBase<CssValue2> CreateDefault()
    {
        return new NavIndexProperty();
    }
    internal static NavIndexProperty InitialValue
    {
        get
        {
            // Built directly, so this auto value never passes through the greater-than-zero check.
            return new NavIndexProperty(new CssValue2(CssValue3.DEFAULT,DefaultNumeric.Auto));
        }
    }
}
