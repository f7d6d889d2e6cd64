/*
 * Represents a grid-flow declaration with an enum value, built on EnumProperty<GridFlow>. Only the
 * term-based constructor can be reached from outside: the value constructor is private and is used
 * just by CreateDefault, which starts at GridFlow.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridFlowProperty : EnumProperty<GridFlow>
{
    internal GridFlowProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.GridFlow, term, terms)
    {
    }

    private GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    {
    }

    private GridFlowProperty()
        : base()
    {
    }

    protected override CssProperty<CssValue2<GridFlow>> Instance()
    {
        return new GridFlowProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridFlowProperty CreateDefault()
    {
        return new GridFlowProperty(GridFlow.None);
    }
}
