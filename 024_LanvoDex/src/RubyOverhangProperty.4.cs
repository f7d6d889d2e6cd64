/*
 * Declares the property tagged PropertyType.RubyOverhang as an EnumProperty over RubyOverhang.
 * Parsing is inherited, and the default is RubyOverhang.None.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class RubyOverhangProperty : EnumProperty<RubyOverhang>
{
    internal RubyOverhangProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.RubyOverhang, name, values)
    {
    }

    internal RubyOverhangProperty(RubyOverhang value)
        : base(PropertyType.RubyOverhang, value)
    {
    }

    private RubyOverhangProperty()
    {
    }

    /// <summary>
    /// Gives base-class code a new empty RubyOverhangProperty through the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<RubyOverhang>> __n5feceb66ffc86f38d952786c()
    {
        return new RubyOverhangProperty();
    }

    [SpecialName]
    public static RubyOverhangProperty CreateDefault()
    {
        return new RubyOverhangProperty(RubyOverhang.None);
    }
}
