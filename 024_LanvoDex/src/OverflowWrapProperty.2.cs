/*
 * Holds an OverflowWrap enum value as a property, built from a parsed token group or from an enum
 * member. CreateEmpty returns a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowWrapProperty : EnumPropertyBase<OverflowWrap>
{
    #region Constructs
    internal OverflowWrapProperty(ComponentValue2 token, IList<ComponentValue2> group):
    base(PropertyType.OverflowWrap, token, group)
    { }

    internal OverflowWrapProperty(OverflowWrap value)
        : base(PropertyType.OverflowWrap, value) { }

    private OverflowWrapProperty()
    {
    }

    #endregion

    #region Methods

    protected override PropertyBase<EnumValue<OverflowWrap>> CreateEmpty()
    {
        return new OverflowWrapProperty();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Shortcut that builds the property preset to OverflowWrap.Normal.
    /// </summary>
    public static OverflowWrapProperty CreateNormal()
    {
        return new OverflowWrapProperty(OverflowWrap.Normal);
    }
    #endregion
}
