/*
 * Holds the column-span CSS property as a ColumnSpan enum value, either parsed from tokens by
 * EnumProperty or given directly. CreateEmptyInstance supplies blank copies for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnSpanProperty : EnumProperty<ColumnSpan>
{
    #region · Constructor ·

    internal ColumnSpanProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.ColumnSpan, token, tokenList)
    {
    }

    internal ColumnSpanProperty(ColumnSpan columnSpan)
        : base(PropertyType.ColumnSpan, columnSpan)
    {
    }

    private ColumnSpanProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    protected override CssProperty<CssValue2<ColumnSpan>> CreateEmptyInstance()
    {
        return new ColumnSpanProperty();
    }

    #endregion

    #region · Static ·

    /// <summary>
    /// The initial value is ColumnSpan.One. Each read returns a new object, so no instance is
    /// shared between callers.
    /// </summary>
    public static ColumnSpanProperty InitialColumnSpan
    {
        get { return new ColumnSpanProperty(ColumnSpan.One); }
    }

    #endregion
}
