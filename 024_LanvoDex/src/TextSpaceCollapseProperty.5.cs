using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the text-space-collapse value.
/// </summary>
internal class TextSpaceCollapseProperty : CssProperty<TextSpaceCollapse>
{
    /// <summary>
    /// Initializes a new instance of the TextSpaceCollapseProperty class.
    /// </summary>
    internal TextSpaceCollapseProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.TextSpaceCollapse, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the TextSpaceCollapseProperty class.
    /// </summary>
    internal TextSpaceCollapseProperty(TextSpaceCollapse value)
        : base(PropertyType.TextSpaceCollapse, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the TextSpaceCollapseProperty class.
    /// </summary>
    private TextSpaceCollapseProperty()
    {
    }

    /// <summary>
    /// Clones the property value.
    /// </summary>
    /// <returns>The clone.</returns>
    protected override CssPropertyBase2<CssKeywordValue<TextSpaceCollapse>> CreateDefaultValue()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static TextSpaceCollapseProperty CreateCollapsed()
    {
        return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
    }
}
