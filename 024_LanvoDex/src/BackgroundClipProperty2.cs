/*
 * Models the BackgroundClip CSS property as an enumeration over Box, built from parsed nodes, from
 * a Box value, or blank for defaults.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Keyword;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.TokenValue;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser.Token;
using LanvoDex.General.Paper.Css.Queries;
using System.Collections.Generic;

internal class BackgroundClipProperty2 : CssEnumProperty<Box>
{
    internal BackgroundClipProperty2(CssNode node, IList<CssNode> nodes)
        : base(PropertyType.BackgroundClip, node, nodes)
    {
    }

    internal BackgroundClipProperty2(Box value)
        : base(PropertyType.BackgroundClip, value)
    {
    }

    private BackgroundClipProperty2()
    {
    }

    /// <summary>
    /// The default comes from the private parameterless constructor, leaving its value to the base
    /// class.
    /// </summary>
    protected override CssProperty<CssEnumValue<Box>> CreateDefaultValue()
    {
        return new BackgroundClipProperty2();
    }

    /// <summary>
    /// Shortcut for a property preset to Box.BorderBox.
    /// </summary>
    public static BackgroundClipProperty2 CreateBorderBox()    //BorderBox
    {
        return new BackgroundClipProperty2(Box.BorderBox);
    }

}
