/*
 * Models the box-shadow property, built from parsed component values or from a ready
 * BoxShadowValue, with a default taken from the value's initial state.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BoxShadowProperty : PropertyBase<BoxShadowValue>
{
    internal BoxShadowProperty(ComponentValue cssValue, IList<ComponentValue> cssValues)
        : base(PropertyType.BoxShadow, cssValue, cssValues)
    {
    }

    internal BoxShadowProperty(BoxShadowValue value)
        : base(PropertyType.BoxShadow, value)
    {
    }

    private BoxShadowProperty()
    {
    }
    /// <summary>
    /// An empty list throws InvalidValueException for this property type; any non-empty list goes
    /// to BoxShadowValue without further checks here.
    /// </summary>
    internal override BoxShadowValue BuildValue(IList<ComponentValue> values)
    {
        if (values.Count == 0)
        {
            throw new InvalidValueException(getPropertyType());
        }
        else
        {
            return new BoxShadowValue(values);
        }
    }

    /// <summary>
    /// Returns a blank instance through the private constructor, which passes no type or value to
    /// the base.
    /// </summary>
    protected override PropertyBase<BoxShadowValue> CreateProperty()
    {
        return new BoxShadowProperty();
    }

    public static BoxShadowProperty CreateDefault()
    {
        return new BoxShadowProperty(BoxShadowValue.CreateInitialValue());
    }
}
