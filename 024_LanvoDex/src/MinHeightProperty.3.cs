/*
 * Holds the min-height CSS property and stores its value as a ColumnWidthValue. The value is
 * parsed through the CssProperty base from a token list or given directly, and InitialMinHeight
 * supplies ColumnWidthValue.Zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MinHeightProperty : CssProperty<ColumnWidthValue>
{
    #region · Constructor ·

    internal MinHeightProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.MinHeight, token, tokenList)
    {
    }

    internal MinHeightProperty(ColumnWidthValue cssValue)
        : base(PropertyType.MinHeight, cssValue)
    {
    }

    private MinHeightProperty()
    {
    }

    #endregion

    #region · Override PropertyParser ·

    /// <summary>
    /// Returns a blank instance of this type for the base class to fill.
    /// </summary>
    protected override CssProperty<ColumnWidthValue> CreateEmptyInstance()
    {
        return new MinHeightProperty();
    }

    #endregion

    #region · Static ·

    public static MinHeightProperty InitialMinHeight
    {
        get { return new MinHeightProperty(ColumnWidthValue.Zero); }
    }

    #endregion
}
