/*
 * Wires the row alignment property into the shared enum-property handling with its property type.
 * It supplies a blank instance for the base class and defaults to GridAlign.Stretch.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowAlignProperty : EnumProperty<GridAlign>
{
    internal GridRowAlignProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.GridRowAlign, reader, tokens)
    {
    }

    private GridRowAlignProperty(GridAlign value)
        : base(PropertyType.GridRowAlign, value)
    {
    }

    private GridRowAlignProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<GridAlign>> CreateInstance()
    {
        return new GridRowAlignProperty();
    }

    internal static GridRowAlignProperty Default()
    {
        return new GridRowAlignProperty(GridAlign.Stretch);
    }
}
