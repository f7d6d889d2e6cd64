/*
 * Holds a TextSpaceCollapse enum value as a property, built from a parsed token group or from an
 * enum member. CreateEmpty returns a blank instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextSpaceCollapseProperty : EnumPropertyBase<TextSpaceCollapse>
{
    #region Constructs
    internal TextSpaceCollapseProperty(ComponentValue2 token, IList<ComponentValue2> group):
    base(PropertyType.TextSpaceCollapse, token, group)
    { }

    internal TextSpaceCollapseProperty(TextSpaceCollapse value)
        : base(PropertyType.TextSpaceCollapse, value) { }

    private TextSpaceCollapseProperty()
    {
    }

    #endregion

    #region Methods

    protected override PropertyBase<EnumValue<TextSpaceCollapse>> CreateEmpty()
    {
        return new TextSpaceCollapseProperty();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Builds the property preset to TextSpaceCollapse.Collapse.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapsed()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }
    #endregion
}
