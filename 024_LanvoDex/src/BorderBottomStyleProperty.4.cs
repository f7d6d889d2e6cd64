/*
 * Models the CSS border-bottom-style property as a typed BorderStyle value, built from parsed CSS
 * terms with their related terms or directly from a value; CreateDefault returns a bare instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderBottomStyleProperty : CssProperty<BorderStyle>
{
    #region Constructors (3)

    internal BorderBottomStyleProperty(CssTerm cssProperty, IList<CssTerm> relatedProperties)
        : base(PropertyType.BorderBottomStyle, cssProperty, relatedProperties) { }

    private BorderBottomStyleProperty() { }

    internal BorderBottomStyleProperty(BorderStyle value)
        : base(PropertyType.BorderBottomStyle, value) { }

    #endregion Constructors

    protected override CssPropertyBase<CssValue<BorderStyle>> CreateDefault()
    {
        return new BorderBottomStyleProperty();
    }

    /// <summary>
    /// Shortcut for an explicit none style, typically used to suppress the bottom border.
    /// </summary>
    public static BorderBottomStyleProperty CreateNone()
    {
        return new BorderBottomStyleProperty(BorderStyle.None);
    }
}
