using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;

/// <summary>
/// The border-top-color property value is a color value.
/// </summary>
internal class BorderTopColorProperty : Property<ColorValue>
{
    /// <summary>
    /// Initializes a new instance of the BorderTopColorProperty class.
    /// </summary>
    /// <param name="keyword">The value to set the property to.</param>
    /// <param name="terms">The value parts from the parser.</param>
    internal BorderTopColorProperty(ValueDescriptor keyword, IList<ValueDescriptor> terms)
        : base(PropertyType.BorderTopColor, keyword, terms)
    { }

    /// <summary>
    /// Initializes a new instance of the BorderTopColorProperty class
    /// and sets the property to the specified color value.
    /// </summary>
    /// <param name="value">The color to set.</param>
    internal BorderTopColorProperty(Color value)
        : base(PropertyType.BorderTopColor, new ColorValue(ValueDescriptor.Value(), value))
    { }

    /// <summary>
    /// Initializes a new instance of the BorderTopColorProperty class
    /// and sets the property to the specified color value.
    /// </summary>
    /// <param name="value">The color to set.</param>
    internal BorderTopColorProperty(DefaultColor value)
        : base(PropertyType.BorderTopColor, new ColorValue(ValueDescriptor.Value(), value))
    { }

    /// <summary>
    /// Initializes a new instance of the BorderTopColorProperty class.
    /// </summary>
    private BorderTopColorProperty()
    { }

    /// <summary>
    /// Creates an instance set to the default value.
    /// </summary>
    internal static BorderTopColorProperty CreateDefault()
    {
        // Wraps a DefaultColor instead of a concrete Color, so the default stays a DefaultColor
        // inside the ColorValue and no specific colour is fixed here.
        return new BorderTopColorProperty(new DefaultColor());
    }

    /// <summary>
    /// Creates a new empty instance.
    /// </summary>
    /// <returns>A new empty instance.</returns>
    protected override Property<ColorValue> CreateInstance()
    {
        // This is the only caller of the private constructor, so empty instances come only through
        // this override.
        return new BorderTopColorProperty();
    }
}
