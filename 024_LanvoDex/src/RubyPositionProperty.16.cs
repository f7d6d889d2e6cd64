// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Enum-backed ruby-position property, built from parsed tokens or directly from a RubyPosition
/// member and tagged PropertyType.RubyPosition.
/// </summary>
internal class RubyPositionProperty : EnumPropertyBase<RubyPosition>
{
    internal RubyPositionProperty(CssToken token, IList<CssToken> tokens)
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

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<EnumValue<RubyPosition>> CreateEmpty()
    {
        return new RubyPositionProperty();
    }

    /// <summary>
    /// The factory is named for the value it yields, RubyPosition.Before, rather than CreateDefault
    /// as in the sibling properties.
    /// </summary>
    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(RubyPosition.Before);
    }
}
