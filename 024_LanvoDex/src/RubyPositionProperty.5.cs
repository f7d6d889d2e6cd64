using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the ruby-position value.
/// </summary>
internal class RubyPositionProperty : CssProperty<RubyPosition>
{
    /// <summary>
    /// Initializes a new instance of the RubyPositionProperty class.
    /// </summary>
    internal RubyPositionProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.RubyPosition, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RubyPositionProperty class.
    /// </summary>
    internal RubyPositionProperty(RubyPosition value)
        : base(PropertyType.RubyPosition, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the RubyPositionProperty class.
    /// </summary>
    private RubyPositionProperty()
    {
    }

    /// <summary>
    /// Clones the property value.
    /// </summary>
    /// <returns>The clone.</returns>
    protected override CssPropertyBase2<CssKeywordValue<RubyPosition>> CreateDefaultValue()
    {
        return new RubyPositionProperty();
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(RubyPosition.Before);
    }
}
