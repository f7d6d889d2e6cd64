// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Enum-backed text-space-collapse property, built from parsed tokens or a TextSpaceCollapse member
/// and tagged PropertyType.TextSpaceCollapse.
/// </summary>
internal class TextSpaceCollapseProperty : EnumPropertyBase<TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.TextSpaceCollapse, token, tokens)
    {
    }

    internal TextSpaceCollapseProperty(TextSpaceCollapse value)
        : base(PropertyType.TextSpaceCollapse, value)
    {
    }

    private TextSpaceCollapseProperty()
    {
    }

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor, with no type or value
    /// given to the base.
    /// </summary>
    protected override PropertyBase<EnumValue<TextSpaceCollapse>> CreateEmpty()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// The factory is named for its value, TextSpaceCollapse.Collapse, rather than CreateDefault.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapse()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }
}
