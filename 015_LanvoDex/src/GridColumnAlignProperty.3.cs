/*
 * The CSS grid-column-align property, holding a GridAlign value taken from parsed tokens or set
 * directly; CreateInstance returns a blank instance through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class GridColumnAlignProperty : CssEnumProperty<GridAlign>
{
    internal GridColumnAlignProperty(TokenReader token, IList<TokenReader> arguments)
        : base(PropertyType.GridColumnAlign, token, arguments)
    {
    }

    private GridColumnAlignProperty(GridAlign value)
        : base(PropertyType.GridColumnAlign, value)
    {
    }

    private GridColumnAlignProperty()
    {
    }

    protected override ValueProperty<CssValue3<GridAlign>> CreateInstance()
    {
        return new GridColumnAlignProperty();
    }

    /// <summary>
    /// Because the value constructor is private, this is the only way outside the class to set a
    /// value directly, and it is fixed to GridAlign.Stretch.
    /// </summary>
    internal static GridColumnAlignProperty CreateStretch()
    {
        return new GridColumnAlignProperty(GridAlign.Stretch);
    }
}
