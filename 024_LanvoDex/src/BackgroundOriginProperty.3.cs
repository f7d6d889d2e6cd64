/*
 * Models the CSS background-origin property as an enumerated property over Box values, built
 * either from parsed CSS terms or directly from a Box.
 */
using System.Collections.Generic;

internal class BackgroundOriginProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.Box>
{
    internal BackgroundOriginProperty(CssTerm propertyValue, IList<CssTerm> propertyValueParts)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, propertyValue, propertyValueParts)
    {
    }

    internal BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box backgroundOrigin)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundOrigin, backgroundOrigin)
    {
    }

    private BackgroundOriginProperty()
        : base()
    {
    }

    /// <summary>
    /// The initial value comes from the parameterless constructor, so its contents are whatever the
    /// base default constructor sets.
    /// </summary>
    protected override PropertyBase<PropertyValue2<LanvoDex.General.Paper.Css.Model.Box>> CreateInitialValue()
    {
        return new BackgroundOriginProperty();
    }

    /// <summary>
    /// Builds one fixed to PaddingBox through the Box constructor, without parsing CSS terms.
    /// </summary>
    public static BackgroundOriginProperty ForPaddingBox()
    {
        return new BackgroundOriginProperty(LanvoDex.General.Paper.Css.Model.Box.PaddingBox);
    }
}
