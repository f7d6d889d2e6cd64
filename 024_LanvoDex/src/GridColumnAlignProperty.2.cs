using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'grid-column-align' values.
/// </summary>
internal class GridColumnAlignProperty : PropertyBase<GridAlign>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GridColumnAlignProperty"/> class.
    /// </summary>
    /// <param name="current">The current token.</param>
    /// <param name="values">The values.</param>
    internal GridColumnAlignProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.GridColumnAlign, current, values)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GridColumnAlignProperty"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    private GridColumnAlignProperty(GridAlign value)
      : base(PropertyType.GridColumnAlign, value)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="GridColumnAlignProperty"/> class from being created.
    /// </summary>
    private GridColumnAlignProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class to fill in.
    /// </summary>
    protected override PropertyBase2<EnumValue<GridAlign>> CreateEmpty()
    {
        return (PropertyBase2<EnumValue<GridAlign>>)new GridColumnAlignProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns></returns>
    internal static GridColumnAlignProperty Initial
    {
        get
        {
            // Stretch is the initial alignment, and each read returns a new instance.
            return new GridColumnAlignProperty(GridAlign.Stretch);
        }
    }
}
