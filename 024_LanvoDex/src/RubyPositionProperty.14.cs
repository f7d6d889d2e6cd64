/*
 * Ties the RubyPosition enum to its property type via EnumProperty, built from tokens or from a
 * direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionProperty : EnumProperty<RubyPosition>
{
    internal RubyPositionProperty(ComponentValue2 token, IList<ComponentValue2> tokenList) : base(PropertyType.RubyPosition, token, tokenList) { }
    internal RubyPositionProperty(RubyPosition value) : base(PropertyType.RubyPosition, value) { }
    private RubyPositionProperty() { }
    /// <summary>
    /// Returns a valueless instance from the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<RubyPosition>> buildFactoryInstance()
    {
        return new RubyPositionProperty();
    }
    /// <summary>
    /// Default factory that builds a new property holding Before on every call.
    /// </summary>
    public static RubyPositionProperty CreateBefore() { return new RubyPositionProperty(RubyPosition.Before); }
}
