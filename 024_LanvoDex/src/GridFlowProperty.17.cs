/*
 * Holds a GridFlow enumeration value through the enum property base; the value constructor is
 * private, so outside code gets preset values only through the token constructor or
 * DefaultInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridFlowProperty : EnumPropertyBase<GridFlow>
{
    internal GridFlowProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.GridFlow, source, args)
    {
    }

    GridFlowProperty(GridFlow value)
        : base(PropertyType.GridFlow, value)
    {
    }

    private GridFlowProperty()
    {
    }

    protected override PropertyBase<EnumValue<GridFlow>> CreateEmpty()
    {
        return new GridFlowProperty();
    }

    internal static GridFlowProperty DefaultInstance
    {
        get
        {
            // The default is GridFlow.None, created anew on each read.
            return new GridFlowProperty(GridFlow.None);
        }
    }
}
