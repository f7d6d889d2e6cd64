/*
 * Holds a JustifyContent enum value as a property, built from a parsed token group or directly
 * from an enum member. The base class handles the enum parsing. CreateEmpty returns a blank
 * instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class JustifyContentProperty : EnumPropertyBase<JustifyContent>
{
    #region Constructs
    internal JustifyContentProperty(ComponentValue2 token, IList<ComponentValue2> group):
    base(PropertyType.JustifyContent, token, group)
    { }

    internal JustifyContentProperty(JustifyContent value)
        : base(PropertyType.JustifyContent, value) { }

    private JustifyContentProperty()
    {
    }

    #endregion

    #region Methods

    protected override PropertyBase<EnumValue<JustifyContent>> CreateEmpty()
    {
        return new JustifyContentProperty();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Shortcut that builds the property preset to JustifyContent.FlexStart.
    /// </summary>
    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(JustifyContent.FlexStart);
    }
    #endregion
}
