/*
 * Wraps a background-position value as a property, built either from parsed component values,
 * where an empty list is rejected, or from a ready value, with a default available.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionValue : PropertyBase<BackgroundPositionValue> {
    private PositionValue() {}
    internal PositionValue(ComponentValue first, IList<ComponentValue> additional)
        : base(PropertyType.BackgroundPosition, first, additional) { }
    internal PositionValue(BackgroundPositionValue value) : base(PropertyType.BackgroundPosition, value) { }

    internal override BackgroundPositionValue CreateValue(IList<ComponentValue> values)
    {
        // An empty list throws instead of producing a value.
        if (values.Count==0)
            throw new CssParseException(CssConstants.CanNotBeEmpty);
        return new BackgroundPositionValue(values);
    }

    protected override PropertyBase<BackgroundPositionValue> CreateInstance()
    {
        // Uses the private parameterless constructor, so only this type can create a blank
        // instance.
        return new PositionValue();
    }

    public static PositionValue DefaultValue() {
        return new PositionValue(BackgroundPositionValue.CreateDefaultValue());
    }
}
