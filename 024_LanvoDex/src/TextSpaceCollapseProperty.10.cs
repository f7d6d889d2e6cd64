/*
 * Wraps a TextSpaceCollapse enum value as the TextSpaceCollapse property, built either from tokens
 * or from a given value. The private parameterless constructor serves CreateInstance.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class TextSpaceCollapseProperty
    : CssProperty<TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(ComponentValue token, IList<ComponentValue> tokens)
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

    protected override ComponentFactory<PropertyValue<TextSpaceCollapse>> CreateInstance()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// Builds the property fixed at TextSpaceCollapse.Collapse, with no tokens to parse.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapse()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }
}
