/*
 * Holds the grid-column-align CSS property as a GridAlign enum value, parsed from tokens through
 * EnumProperty. Its enum-value constructor is private, so outside code gets a value-bearing
 * instance only through InitialGridColumnAlign.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridColumnAlignProperty : EnumProperty<GridAlign>
{
    #region · Constructor ·

    internal GridColumnAlignProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.GridColumnAlign, token, tokenList)
    {
    }

    private GridColumnAlignProperty(GridAlign gridAlign)
        : base(PropertyType.GridColumnAlign, gridAlign)
    {
    }

    private GridColumnAlignProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    protected override CssProperty<CssValue2<GridAlign>> CreateEmptyInstance()
    {
        return new GridColumnAlignProperty();
    }

    #endregion

    #region · Static · Empty ·

    /// <summary>
    /// Returns a new Stretch instance on each read. This is the only way code outside the class
    /// reaches the private enum constructor.
    /// </summary>
    internal static GridColumnAlignProperty InitialGridColumnAlign
    {
        get { return new GridColumnAlignProperty(GridAlign.Stretch); }
    }

    #endregion
}
