using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'min-height' values.
/// </summary>
internal class MinHeightProperty : PropertyBase2<LengthValue2>
{
    /// <summary>
    /// Parsing itself is left to the length-based base class.
    /// </summary>
    internal MinHeightProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.MinHeight, current, values)
    {
    }

    internal MinHeightProperty(LengthValue2 value)
      : base(PropertyType.MinHeight, value)
    {
    }

    private MinHeightProperty()
    {
    }

    protected override PropertyBase2<LengthValue2> CreateEmpty()
    {
        return (PropertyBase2<LengthValue2>)new MinHeightProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// The initial value of 'min-height'.
    /// </returns>
    public static MinHeightProperty Initial
    {
        get
        {
            // The initial value is the empty length value, not a zero length.
            return new MinHeightProperty(LengthValue2.Empty);
        }
    }
}
