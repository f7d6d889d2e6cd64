/*
 * Models border-left-style as a BorderStyle enum in a CssStructValue, created from a cascade token
 * and its declaration tokens or from a value. The initial value is None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The 'border-left-style' property.
/// </summary>
internal class BorderLeftStyleProperty : CssStructValue<BorderStyle>
{
    internal BorderLeftStyleProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.BorderLeftStyle, cascadeToken, tokens)
    {
    }


    private BorderLeftStyleProperty()
        : base()
    {
    }


    internal BorderLeftStyleProperty(BorderStyle borderStyle)
        : base(PropertyType.BorderLeftStyle, borderStyle)
    {
    }


    /// <summary>
    /// Returns a new, empty BorderLeftStyleProperty through the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<BorderStyle>> CreateInstance()
    {
        return new BorderLeftStyleProperty();
    }


    public static BorderLeftStyleProperty InitialBorderLeftStyle()
    {
        return new BorderLeftStyleProperty(BorderStyle.None);
    }
}
