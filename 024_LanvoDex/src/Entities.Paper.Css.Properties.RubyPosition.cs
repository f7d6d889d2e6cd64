/*
 * Declares the ruby-position property as an enum-valued property over RubyPosition. It can be
 * built from a parsed term or directly from an enum value. The only preset factory here produces
 * the Before position.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements ruby-position via EnumProperty infrastructure.
/// </summary>
internal class RubyPositionProperty : EnumProperty<RubyPosition>
{
    internal RubyPositionProperty(CssTerm term, IList<CssTerm> specificityStack)
        : base(PropertyType.RubyPosition, term, specificityStack)
    {
    }

    internal RubyPositionProperty(RubyPosition value)
        : base(PropertyType.RubyPosition, value)
    {
    }

    /// <summary>
    /// Blank instance returned by CreateEmptyTypedProperty.
    /// </summary>
    private RubyPositionProperty()
    {
    }

    protected override CssPropertyBase<PropertyValue<RubyPosition>> CreateEmptyTypedProperty()
    {
        return new RubyPositionProperty();
    }

    /// <summary>
    /// Gives a fresh property set to RubyPosition.Before on each call.
    /// </summary>
    public static RubyPositionProperty CreateBeforePosition()
    {
        return new RubyPositionProperty(RubyPosition.Before);
    }

}
