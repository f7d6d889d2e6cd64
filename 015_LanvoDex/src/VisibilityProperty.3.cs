/*
 * Defines the visibility CSS property as an enum-valued property over Visibility, built from
 * parsed tokens or directly from an enum value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class VisibilityProperty : CssEnumProperty<Visibility>
{
    internal VisibilityProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.Visibility, token, tokens)
    {

    }
    internal VisibilityProperty(Visibility value) : base(PropertyType.Visibility, value)
    {

    }
    VisibilityProperty()
    {
    }
    protected override ValueProperty<CssValue3<Visibility>> CreateInstance()
    {
        return new VisibilityProperty();
    }
    /// <summary>
    /// Builds a property holding Visibility.Visible, with no tokens.
    /// </summary>
    public static VisibilityProperty Visible()
    {
        return new VisibilityProperty(Visibility.Visible);
    }
}
