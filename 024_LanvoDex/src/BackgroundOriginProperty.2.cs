/*
 * Holds a background-origin property whose value is a Box, built either from parsed CSS tokens or
 * directly from a Box.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary> 
/// This class represents the background-origin property.
/// </summary>
internal class BackgroundOriginProperty : PropertyBase<Box>
{
    internal BackgroundOriginProperty(CssToken parentValue, IList<CssToken> parentAbstractProperty) : base(
        PropertyType.BackgroundOrigin, parentValue, parentAbstractProperty)
    {
    }

    internal BackgroundOriginProperty(Box backgroundOrigin) : base(PropertyType.BackgroundOrigin, backgroundOrigin)
    {
    }

    private BackgroundOriginProperty()
    {

    }

    /// <summary>
    /// Returns a new instance through the private parameterless constructor, so no value or tokens
    /// are passed to the base.
    /// </summary>
    protected override PropertyBase2<EnumValue<Box>> CreateEmpty()
    {

        return new BackgroundOriginProperty();
    }

    /// <summary>
    /// Gives a new property set to the padding box.
    /// </summary>
    public static BackgroundOriginProperty PaddingOrigin()
    {
        return new BackgroundOriginProperty(Box.PaddingBox);
    }
}
