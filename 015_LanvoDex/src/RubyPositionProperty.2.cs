/*
 * Enum-valued ruby-position property, built from parsed tokens or a RubyPosition value. The
 * private constructor exists for CreateEmpty, which hands the base class a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionProperty : EnumPropertyBase<RubyPosition>
{
    internal RubyPositionProperty(CssToken token, IList<CssToken> values) : base(PropertyType.RubyPosition, token, values)
    {
    }

    internal RubyPositionProperty(RubyPosition value) : base(PropertyType.RubyPosition, value)
    {
    }

    private RubyPositionProperty()
    {
    }

    protected override PropertyBase<StructValueNode<RubyPosition>> CreateEmpty()
    {
        return new RubyPositionProperty();
    }

    /// <summary>
    /// The default is Before.
    /// </summary>
    public static RubyPositionProperty CreateDefault()
    {
        return new RubyPositionProperty(RubyPosition.Before);
    }
}
