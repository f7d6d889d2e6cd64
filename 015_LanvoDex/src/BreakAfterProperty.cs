/*
 * Represents the break-after property as a struct value of the Break enumeration. Token parsing is
 * inherited from CssStructValue, and this class supplies the property type, an empty-instance
 * factory and the initial value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/WD-enhanced-layout-970917#breaks
/// </summary>
internal class BreakAfterProperty : CssStructValue<Break>
{
    internal BreakAfterProperty(Token token, IList<Token> tokens) :
        base(PropertyType.BreakAfter, token, tokens)
    {
    }

    internal BreakAfterProperty(Break value) :
        base(PropertyType.BreakAfter, value)
    {
    }

    private BreakAfterProperty()
    {
    }

    protected override CssPropertyValue<StructValue<Break>> CreateInstance()
    {
        return new BreakAfterProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static BreakAfterProperty CreateInitial()
    {
        // The initial value is Break.Auto.
        return new BreakAfterProperty(Break.Auto);
    }
}
