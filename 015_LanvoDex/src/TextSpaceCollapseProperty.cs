/*
 * Enum-valued text-space-collapse property, built from parsed tokens or a TextSpaceCollapse value.
 * CreateEmpty returns a blank instance for the base class.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextSpaceCollapseProperty : EnumPropertyBase<TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(CssToken token, IList<CssToken> values) : base(PropertyType.TextSpaceCollapse, token, values)
    {
    }

    internal TextSpaceCollapseProperty(TextSpaceCollapse value) : base(PropertyType.TextSpaceCollapse, value)
    {
    }

    private TextSpaceCollapseProperty()
    {
    }

    protected override PropertyBase<StructValueNode<TextSpaceCollapse>> CreateEmpty()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// Provides the Collapse value. This type has no CreateDefault method; this factory stands in
    /// that role.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapsed()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }
}
