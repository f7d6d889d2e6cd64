// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Text-decoration color property holding one ColorValue. Parsed instances take the tokens, while
/// the private Color constructor wraps a Color in a ColorValue.
/// </summary>
internal class TextDecorationColorProperty : PropertyBase<ColorValue>
{
    internal TextDecorationColorProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.TextDecorationColor, token, tokens)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// Pairs the given color with CssToken.GetDefault() as its token; being private, it is reached
    /// only through CreateDefault.
    /// </summary>
    private TextDecorationColorProperty(Color value)
        : base(PropertyType.TextDecorationColor, new ColorValue(CssToken.GetDefault(), value))
    {
    }

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<ColorValue> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    public static TextDecorationColorProperty CreateDefault()
    {
        // Default color is black.
        return new TextDecorationColorProperty(Color.Black);
    }
}
