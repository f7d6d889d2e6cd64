/*
 * Models a background-repeat CSS property holding a RepeatType, built either from component values
 * or from a direct repeat value, each tagged PropertyType.BackgroundRepeat for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class BackgroundRepeatProperty : CssProperty<RepeatType>
{
    private BackgroundRepeatProperty()
    {
    }

    internal BackgroundRepeatProperty(ComponentValue value, IList<ComponentValue> values)
        : base(PropertyType.BackgroundRepeat, value, values)
    {
    }

    internal BackgroundRepeatProperty(RepeatType repeat)
        : base(PropertyType.BackgroundRepeat, repeat)
    {
    }

    /// <summary>
    /// Supplies a blank instance through the private parameterless constructor, which nothing else
    /// in this class can reach.
    /// </summary>
    protected override
    ComponentFactory<PropertyValue<RepeatType>> CreateEmpty()
    {
        return new BackgroundRepeatProperty();
    }

    public static BackgroundRepeatProperty CreateRepeat()
    {
        // Builds the property set to RepeatType.Repeat.
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }
}
