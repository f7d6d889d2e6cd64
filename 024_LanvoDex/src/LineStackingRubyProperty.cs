/*
 * Holds how ruby affects line stacking as a LineStackingRuby enum, from source tokens via the enum
 * base or from a value. InitialValue starts at ExcludeRuby, and CreateInstance hands the base a
 * blank object of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class LineStackingRubyProperty : EnumPropertyBase<LineStackingRuby>
{
    internal LineStackingRubyProperty(CssToken token, IList<CssToken> values) : base(PropertyType.LineStackingRuby, token, values) { }

    internal LineStackingRubyProperty(LineStackingRuby enumValue) : base(PropertyType.LineStackingRuby, enumValue) { }

    private LineStackingRubyProperty() { }

    protected override PropertyBase<TypedValue<LineStackingRuby>> CreateInstance()
    {
        return new LineStackingRubyProperty();
    }

    public static LineStackingRubyProperty InitialValue()
    {
        return new LineStackingRubyProperty(LineStackingRuby.ExcludeRuby);
    }
}
