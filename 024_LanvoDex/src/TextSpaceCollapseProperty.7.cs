/*
 * Represents the text-space-collapse CSS property as a typed property holding a TextSpaceCollapse
 * value, built from parsed terms or from an enum value.
 */
using System.Collections.Generic;

internal class TextSpaceCollapseProperty : CssProperty2<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(CssTerm value, IList<CssTerm> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value, values)
    {
    }

    internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value)
    {
    }

    private TextSpaceCollapseProperty()
    {
    }

    /// <summary>
    /// Gives the base class a new instance with no value set, made through the private constructor.
    /// </summary>
    protected override CssProperty3<CssValue2<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateDefault()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// Each call returns a new instance set to Collapse.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapsed()
    {
        return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
    }

}
