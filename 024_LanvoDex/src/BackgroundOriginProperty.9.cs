/*
 * Represents the CSS background-origin property as an enumerated Box value, created from parsed
 * component values or directly from a Box.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;


internal class BackgroundOriginProperty : CssEnumProperty<Box>
{
    #region constructor
    internal BackgroundOriginProperty(ComponentValue cssValue, IList<ComponentValue> ValuesList)
        : base(PropertyType.BackgroundOrigin, cssValue, ValuesList)
    { }

    internal BackgroundOriginProperty(Box value)
        : base(PropertyType.BackgroundOrigin, value)
    { }
    private BackgroundOriginProperty()
        : base()
    { }

    /// <summary>
    /// Supplies a blank instance through the private parameterless constructor, which nothing
    /// outside this class can call.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<Box>> CreateEmptyProperty()
    {
        return new BackgroundOriginProperty();
    }
    #endregion

    #region default property value
    /// <summary>
    /// Creates the padding-box value, filed under the default-value region.
    /// </summary>
    public static BackgroundOriginProperty ForPaddingBox()
    {
        return new BackgroundOriginProperty(Box.PaddingBox);
    }
    #endregion
}
