/*
 * Represents the text-orientation property as an enum property over TextOrientation; token input
 * is parsed by the EnumProperty base, and Default yields TextOrientation.MixedRight.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextOrientationProperty : EnumProperty<TextOrientation>
{
    internal TextOrientationProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
         : base(PropertyType.TextOrientation, token, tokens)
    {
    }
    
    /// <summary>
    /// Builds the property straight from an enum member, so no token parsing takes place.
    /// </summary>
    internal TextOrientationProperty(TextOrientation orientation)
         : base(PropertyType.TextOrientation, orientation)
    {
    }

    private TextOrientationProperty()
    {
    }
    
    /// <summary>
    /// Returns a blank instance built by the private constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<TextOrientation>> CreateEmpty()
    {
        
        return new TextOrientationProperty();
    }
    
    public static TextOrientationProperty Default()
    {
        
        return new TextOrientationProperty(TextOrientation.MixedRight);
    }
}
