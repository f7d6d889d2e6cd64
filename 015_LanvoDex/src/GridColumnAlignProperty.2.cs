/*
 * Models the grid-column-align property over GridAlign; parsing tokens is the only non-private
 * construction path besides the Stretch factory.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class GridColumnAlignProperty : EnumProperty<GridAlign> {

    internal GridColumnAlignProperty(TokenReader A_0, IList<TokenReader> A_1) : base(PropertyType.GridColumnAlign, A_0, A_1) {
    }

    /// <summary>
    /// Private, so a direct value can only come in through CreateStretch.
    /// </summary>
    private GridColumnAlignProperty(GridAlign A_0) : base(PropertyType.GridColumnAlign, A_0) {
    }

    private GridColumnAlignProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<GridAlign>> CreateInstance() {
        return new GridColumnAlignProperty();
    }

    internal static GridColumnAlignProperty CreateStretch() {
        return new GridColumnAlignProperty(GridAlign.Stretch);
    }
}
