/*
 * Holds the text-decoration-style CSS property as a TextDecorationStyle value, created from
 * declaration tokens given to the base class or from a value given directly; the default is Solid.
 */
using System.Collections.Generic;

internal class TextDecorationStyleProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TextDecorationStyle>
{
    internal TextDecorationStyleProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationStyle, rule, values)
    {
    }

    internal TextDecorationStyleProperty(LanvoDex.General.Paper.Css.Model.TextDecorationStyle value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationStyle, value)
    { }

    private TextDecorationStyleProperty() { ; }

    /// <summary>
    /// Lets the base class obtain a blank TextDecorationStyleProperty through the private
    /// constructor, so the result keeps its concrete type.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextDecorationStyle>> CreateInstance()
    {
        return new TextDecorationStyleProperty();
    }
  
    /// <summary>
    /// Return default value: Solid
    /// </summary>
    public static TextDecorationStyleProperty CreateDefault
    {
        get { return new TextDecorationStyleProperty(LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid); }
    }
}
