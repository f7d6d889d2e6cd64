/*
 * Represents the text-emphasis-color property on top of ColorProperty. Because the value
 * constructor is private, other code builds instances from a System.Drawing.Color with FromColor,
 * or through Default, which uses a ColorValue made with no arguments.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisColorProperty : ColorProperty
{
    internal TextEmphasisColorProperty(TokenReader token, IList<TokenReader> tokens)
         : base(PropertyType.TextEmphasisColor, token, tokens)
    {
    }
    
    private TextEmphasisColorProperty(ColorValue color)
         : base(PropertyType.TextEmphasisColor, color)
    {
    }

    private TextEmphasisColorProperty()
    {
        
    }

    /// <summary>
    /// Returns a blank instance from the parameterless constructor.
    /// </summary>
    protected override TypedStyleProperty<ColorPropertyValue> CreateEmpty()
    {
        
        return new TextEmphasisColorProperty();
    }
    
    internal static TextEmphasisColorProperty FromColor(Color color)
    {
        
         return new TextEmphasisColorProperty(new ColorValue(color));
    }
    
    internal static TextEmphasisColorProperty Default()
    {
        
        return new TextEmphasisColorProperty(new ColorValue());
    }
}
