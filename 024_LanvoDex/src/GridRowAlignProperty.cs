/*
 * Holds grid row alignment as a GridAlign enum property, and with no parse override the inherited
 * parsing applies. CreateStretchGridRowAlign, the only caller of the private value constructor
 * here, sets Stretch.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class GridRowAlignProperty : StructCssProperty<GridAlign>
{
    internal GridRowAlignProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.GridRowAlign, token, tokens)
    {
    }

    private GridRowAlignProperty(GridAlign value) : base(PropertyType.GridRowAlign, value)
    {
    }

    private GridRowAlignProperty() : base()
    {
    }

    protected override TypedCssProperty<EnumPropertyValue<GridAlign>> CreateEmpty28()
    {
        return new GridRowAlignProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridRowAlignProperty CreateStretchGridRowAlign()
    {
        return new GridRowAlignProperty(GridAlign.Stretch);
    }
}
