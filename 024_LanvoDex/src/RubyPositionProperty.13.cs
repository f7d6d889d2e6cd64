/*
 * Wraps a RubyPosition enum value as the RubyPosition property, built either from tokens or from a
 * given value. CreateInstance uses the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class RubyPositionProperty
    : CssProperty<RubyPosition>
{
    internal RubyPositionProperty(ComponentValue token, IList<ComponentValue> tokens)
        : base(PropertyType.RubyPosition, token, tokens)
    {
    }

    internal RubyPositionProperty(RubyPosition value)
        : base(PropertyType.RubyPosition, value)
    {
    }

    private RubyPositionProperty()
    {
    }

    protected override ComponentFactory<PropertyValue<RubyPosition>> CreateInstance()
    {
        return new RubyPositionProperty();
    }

    /// <summary>
    /// Builds the property directly with RubyPosition.Before, without parsing tokens.
    /// </summary>
    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(RubyPosition.Before);
    }
}
