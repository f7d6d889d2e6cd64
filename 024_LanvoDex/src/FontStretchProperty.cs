using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'font-stretch' values.
/// </summary>
internal class FontStretchProperty : PropertyBase<FontStretch>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FontStretchProperty"/> class.
    /// </summary>
    /// <param name="current">The current token.</param>
    /// <param name="values">The values.</param>
    internal FontStretchProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.FontStretch, current, values)
    {
    }

    /// <summary>
    /// Builds the property directly from a known value without parsing tokens.
    /// </summary>
    internal FontStretchProperty(FontStretch value)
      : base(PropertyType.FontStretch, value)
    {
    }

    private FontStretchProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class to fill in.
    /// </summary>
    protected override PropertyBase2<EnumValue<FontStretch>> CreateEmpty()
    {
        return (PropertyBase2<EnumValue<FontStretch>>)new FontStretchProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// 'font-stretch' will be 'Normal' by default.
    /// </returns>
    public static FontStretchProperty Initial
    {
        get
        {
            return new FontStretchProperty(FontStretch.Normal);
        }
    }

}
