/*
 * Defines the text-space-collapse property as an enum value, read from tokens or given directly,
 * with Collapse as its default.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// 属性：空格是否合并
/// </summary>
internal class TextSpaceCollapseProperty : PropertyBase<TextSpaceCollapse>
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
    /// Uses the private constructor so that cloning keeps this exact type.
    /// </summary>
    protected override PropertyBase2<EnumValue<TextSpaceCollapse>> CreateEmpty()
    {
        return new TextSpaceCollapseProperty();
    }

    public static TextSpaceCollapseProperty CreateCollapse()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }
}
