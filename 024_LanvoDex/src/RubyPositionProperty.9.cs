/*
 * Defines a CSS property holding a RubyPosition, built from parsed CSS values, from one
 * RubyPosition value, or empty for the base class's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class RubyPositionProperty : CssPropertyBase<RubyPosition> {
    internal RubyPositionProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(PropertyType.RubyPosition, value, values) {
    }

    internal RubyPositionProperty(RubyPosition value)
        : base(PropertyType.RubyPosition, value) {
    }

    private RubyPositionProperty() {
    }

    /// <summary>
    /// Returns an instance from the private parameterless constructor, which passes no property
    /// type or value to the base.
    /// </summary>
    protected override CssProperty<BoxValue<RubyPosition>> CreateDefault() {
        return new RubyPositionProperty();
    }

    public static RubyPositionProperty CreateBefore() {
        return new RubyPositionProperty(RubyPosition.Before);
    }
}
