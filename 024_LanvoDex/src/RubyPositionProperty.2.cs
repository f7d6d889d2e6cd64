/*
 * Holds a RubyPosition enum value as a property, built from a parsed token group or from an enum
 * member. CreateEmpty returns a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionProperty : EnumPropertyBase<RubyPosition>
{
    #region Constructs
    internal RubyPositionProperty(ComponentValue2 token, IList<ComponentValue2> group):
    base(PropertyType.RubyPosition, token, group)
    { }

    internal RubyPositionProperty(RubyPosition value)
        : base(PropertyType.RubyPosition, value) { }

    private RubyPositionProperty()
    {
    }

    #endregion

    #region Methods

    protected override PropertyBase<EnumValue<RubyPosition>> CreateEmpty()
    {
        return new RubyPositionProperty();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Shortcut that builds the property preset to RubyPosition.Before.
    /// </summary>
    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(RubyPosition.Before);
    }
    #endregion
}
