using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'column-span' values.
/// </summary>
internal class ColumnSpanProperty : PropertyBase<ColumnSpan>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnSpanProperty"/> class.
    /// </summary>
    /// <param name="current">The current token.</param>
    /// <param name="values">The values.</param>
    internal ColumnSpanProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.ColumnSpan, current, values)
    {
    }

    /// <summary>
    /// Builds the property directly from a known value without parsing tokens.
    /// </summary>
    internal ColumnSpanProperty(ColumnSpan value)
      : base(PropertyType.ColumnSpan, value)
    {
    }

    private ColumnSpanProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class to fill in.
    /// </summary>
    protected override PropertyBase2<EnumValue<ColumnSpan>> CreateEmpty()
    {
        return (PropertyBase2<EnumValue<ColumnSpan>>)new ColumnSpanProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// 'column-span' will be 'One' by default.
    /// </returns>
    public static ColumnSpanProperty Initial
    {
        get
        {
            return new ColumnSpanProperty(ColumnSpan.One);
        }
    }
}
