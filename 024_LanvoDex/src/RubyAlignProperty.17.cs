/*
 * CSS ruby-align property on top of EnumProperty, built either from parsed tokens or straight from
 * a RubyAlign value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyAlignProperty : EnumProperty<RubyAlign>
{
    internal RubyAlignProperty(ComponentValue2 nameToken, IList<ComponentValue2> values) : base(PropertyType.RubyAlign, nameToken, values)
    {
    }

    internal RubyAlignProperty(RubyAlign value) : base(PropertyType.RubyAlign, value)
    {
    }

    private RubyAlignProperty()
    {
    }

    /// <summary>
    /// Returns an empty instance for the base class, made with the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<RubyAlign>> __n5feceb66ffc86f38d952786c()
    {
        return new RubyAlignProperty();
    }

    /// <summary>
    /// Builds the Auto value. This class has no CreateDefault.
    /// </summary>
    public static RubyAlignProperty CreateAuto()
    {
        return new RubyAlignProperty(RubyAlign.Auto);
    }
}
