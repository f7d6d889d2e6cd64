/*
 * Holds the border-bottom-style longhand as a BorderStyle value. It is built from tokens, from a
 * given style, or empty through the private constructor that CreateInstance uses.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// This class represents the <code>border-bottom-style</code> property.
/// </summary>
internal class BottomStyleSpec : CssProperty<BorderStyle>
{
    #region Constructor

    internal BottomStyleSpec(CssToken definition, IList<CssToken> definitions) : base(PropertyType.BorderBottomStyle, definition, definitions) { }

    private BottomStyleSpec() { }

    internal BottomStyleSpec(BorderStyle defaultValue) : base(PropertyType.BorderBottomStyle, defaultValue) { }

    #endregion

    protected override PropertyBase<CssPropertyValue<BorderStyle>> CreateInstance()
    {
        return new BottomStyleSpec();
    }

    public static BottomStyleSpec CreateDefault()
    {
       
        // When no border-bottom-style is given, the side defaults to BorderStyle.None.
        return new BottomStyleSpec(BorderStyle.None);
    }
}
