using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the text-decoration-color value.
/// </summary>
internal class TextDecorationColorProperty : CssPropertyBase2<CssValue>
{
    /// <summary>
    /// Initializes a new instance of the TextDecorationColorProperty class.
    /// </summary>
    internal TextDecorationColorProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.TextDecorationColor, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the TextDecorationColorProperty class.
    /// </summary>
    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// Initializes a new instance of the TextDecorationColorProperty class.
    /// </summary>
    private TextDecorationColorProperty(Color color)
        : base(PropertyType.TextDecorationColor, new CssValue(CssToken.CreateEmpty(), color))
    {
    }


    /// <summary>
    /// Clones the property value.
    /// </summary>
    protected override CssPropertyBase2<CssValue> CreateDefaultValue()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static TextDecorationColorProperty CreateBlack()
    {
        return new TextDecorationColorProperty(Color.Black);
    }
}
