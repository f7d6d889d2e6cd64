/*
 * Ties the BorderTopWidth property type to a BorderWidthValue. The value is either parsed from
 * component values through the base constructor or passed in ready-made, and CreateInitial builds
 * the starting instance.
 */
using System.Collections.Generic;
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;

internal class BorderTopWidthProperty : PropertyBase<BorderWidthValue>
{
    internal BorderTopWidthProperty(ComponentValue term, IList<ComponentValue> value)
        : base(PropertyType.BorderTopWidth, term, value)
    {
    }

    internal BorderTopWidthProperty(BorderWidthValue value)
        : base(PropertyType.BorderTopWidth, value)
    {
    }

    private BorderTopWidthProperty()
    { }

    /// <summary>
    /// Only this override calls the private parameterless constructor, so it is the one way to get
    /// a new blank instance.
    /// </summary>
    protected override PropertyBase<BorderWidthValue> Create()
    {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateInitial()
    {
        return new BorderTopWidthProperty(BorderWidthValue.nyg());
    }
}
