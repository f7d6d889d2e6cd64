/*
 * Represents the outline-style property as an enum property that reuses the BorderStyle values;
 * token input is parsed by the EnumProperty base, and Default yields BorderStyle.None.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OutlineStyleProperty : EnumProperty<BorderStyle>
{
    internal OutlineStyleProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
         : base(PropertyType.OutlineStyle, token, tokens)
    {
    }
    
    internal OutlineStyleProperty(BorderStyle style)
         : base(PropertyType.OutlineStyle, style)
    {
    }

    private OutlineStyleProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance built by the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<BorderStyle>> CreateEmpty()
    {
        
        return new OutlineStyleProperty();
    }
    
    public static OutlineStyleProperty Default()
    {
        
        return new OutlineStyleProperty(BorderStyle.None);
    }
}
