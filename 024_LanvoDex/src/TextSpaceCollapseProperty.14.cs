/*
 * Wraps the TextSpaceCollapse enum as a typed CSS property, built from parsed component values,
 * from an enum value, or empty for defaults.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;

internal class TextSpaceCollapseProperty : EnumPropertyBase<TextSpaceCollapse>
{
    /// <summary>
    /// Shortcut for a property already set to Collapse.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapsed()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }

    #region Construct

    internal TextSpaceCollapseProperty(ComponentValue initializer, IList<ComponentValue> initializers)
        : base(PropertyType.TextSpaceCollapse, initializer, initializers)
    { }

    internal TextSpaceCollapseProperty(TextSpaceCollapse initialValue)
        : base(PropertyType.TextSpaceCollapse, initialValue)
    { }

    private TextSpaceCollapseProperty()
        : base()
    { }

    #endregion

    #region Override

    /// <inheritdoc />
    protected override PropertyBase<EnumValue<TextSpaceCollapse>> CreateDefault()
    {
        // The default comes from the private parameterless constructor, so no value is set here.
        return new TextSpaceCollapseProperty();
    }

    #endregion
}
