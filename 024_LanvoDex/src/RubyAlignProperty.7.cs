/*
 * Holds the ruby align property as an enum value, built from parsed CSS values or from an enum
 * member. CreateInstance lets the base class make blank instances, and CreateAuto gives Auto.
 */
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : EnumProperty<RubyAlign>
{
    internal RubyAlignProperty(CssValue3 cssValue, System.Collections.Generic.IList<CssValue3> values)
        : base(PropertyType.RubyAlign, cssValue, values)
    {
    }

    internal RubyAlignProperty(RubyAlign align)
        : base(PropertyType.RubyAlign, align)
    {
    }

    private RubyAlignProperty()
        : base()
    {
    }

    protected override PropertyBase<EnumValue<RubyAlign>> CreateInstance()
    {
        return new RubyAlignProperty();
    }

    public static RubyAlignProperty CreateAuto() { return new RubyAlignProperty(RubyAlign.Auto); }
}
