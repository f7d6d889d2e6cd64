/*
 * Ties the TextSpaceCollapse enum to its property type via EnumProperty, built from parsed tokens
 * or a direct enum value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextSpaceCollapseProperty : EnumProperty<TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.TextSpaceCollapse, token, tokenList) { }
    internal TextSpaceCollapseProperty(TextSpaceCollapse value)
        : base(PropertyType.TextSpaceCollapse, value) { }
    private TextSpaceCollapseProperty() { }
    /// <summary>
    /// Gives a valueless instance through the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<TextSpaceCollapse>> buildFactoryInstance() { return new TextSpaceCollapseProperty(); }
    /// <summary>
    /// Default factory that creates a new property set to Collapse each time it is called.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapse() { return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse); }
}
