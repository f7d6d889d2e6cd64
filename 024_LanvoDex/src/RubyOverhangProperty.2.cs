/*
 * Represents the ruby overhang enumeration as a property tagged PropertyType.RubyOverhang, built
 * either from parsed component values or from an enum value.
 */
using System.Collections.Generic;


internal class RubyOverhangProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.RubyOverhang>
{
    internal RubyOverhangProperty(ComponentValue2 value, IList<ComponentValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyOverhang, value, values)
    {
    }

    internal RubyOverhangProperty(LanvoDex.General.Paper.Css.Model.RubyOverhang value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyOverhang, value)
    {
    }

    RubyOverhangProperty()
    {
    }

    /// <summary>
    /// Uses the private parameterless constructor, so the blank instance is still this subtype
    /// rather than a generic property.
    /// </summary>
    protected override PropertyBase<EnumValue<LanvoDex.General.Paper.Css.Model.RubyOverhang>> CreateEmpty()
    {
        return new RubyOverhangProperty();
    }

    /// <summary>
    /// Goes through the enum-value constructor, so the result carries the RubyOverhang property
    /// type.
    /// </summary>
    public static RubyOverhangProperty CreateNone()
    {
        return new RubyOverhangProperty(LanvoDex.General.Paper.Css.Model.RubyOverhang.None);
    }
}
