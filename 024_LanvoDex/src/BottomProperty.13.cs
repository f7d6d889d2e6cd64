/*
 * Ties the Bottom property type to a BottomPropertyValue. The value is either parsed from
 * component values through the base constructor or passed in ready-made, and CreateInitial builds
 * the starting instance.
 */
using System.Collections.Generic;
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;

internal class BottomProperty : PropertyBase<BottomPropertyValue>
{
    internal BottomProperty(ComponentValue term, IList<ComponentValue> value)
        : base(PropertyType.Bottom, term, value)
    {
    }

    internal BottomProperty(BottomPropertyValue value)
        : base(PropertyType.Bottom, value)
    {
    }

    private BottomProperty()
    { }

    /// <summary>
    /// Only this override calls the private parameterless constructor, so it is the one way to get
    /// a new blank instance.
    /// </summary>
    protected override PropertyBase<BottomPropertyValue> Create()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateInitial()
    {
        return new BottomProperty(BottomPropertyValue.ldy());
    }
}
