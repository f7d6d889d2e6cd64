/*
 * Models the border-top-right-radius property, turning parsed component values into a
 * PropertyValue2 through PropertyBase's constructors and factory overrides.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopRightRadiusProperty : PropertyBase<PropertyValue2>
{
    internal BorderTopRightRadiusProperty(ComponentValue A_0, IList<ComponentValue> A_1)
        : base(PropertyType.BorderTopRightRadius, A_0, A_1)
    {
    }

    internal BorderTopRightRadiusProperty(PropertyValue2 A_0)
        : base(PropertyType.BorderTopRightRadius, A_0)
    {
    }

    private BorderTopRightRadiusProperty()
    {
    }

    internal override PropertyValue2 CreateValue(IList<ComponentValue> A_0)
    {
        // An empty list throws CssParseException; any non-empty list goes to PropertyValue2
        // unchecked.
        if (A_0.Count == 0)
        {
            throw new CssParseException(ine());
        }
        else
        {
            return new PropertyValue2(A_0);
        }
    }

    /// <summary>
    /// Only this factory reaches the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<PropertyValue2> CreateInstance()
    {
        return new BorderTopRightRadiusProperty();
    }

    /// <summary>
    /// Returns a new instance on each call.
    /// </summary>
    public static BorderTopRightRadiusProperty Default()
    {
        return new BorderTopRightRadiusProperty(PropertyValue2.rdn());
    }
}
