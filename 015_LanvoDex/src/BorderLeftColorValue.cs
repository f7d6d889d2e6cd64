/*
 * Holds the border-left-color value as a ColorPropertyValue, built from declaration tokens or
 * directly from a System.Drawing.Color or ColorValue. Token input is parsed by ParseValue, which
 * reads one color from the first value and throws if it cannot be read. CreateDefault gives the
 * value BorderParser uses as this side's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderLeftColorValue : CssPropertyValue<ColorPropertyValue>
{
    internal BorderLeftColorValue(Token important, IList<Token> values)
        :base(PropertyType.BorderLeftColor, important, values)
    {
    }

    /// <summary>
    /// Colors given directly in code have no source token, so an empty token stands in as the
    /// value's origin.
    /// </summary>
    internal BorderLeftColorValue(System.Drawing.Color color)
        :base(PropertyType.BorderLeftColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    internal BorderLeftColorValue(ColorValue color)
        :base(PropertyType.BorderLeftColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    BorderLeftColorValue()
        : base(PropertyType.BorderLeftColor)
    {
    }

    /// <summary>
    /// A color.
    /// </summary>
    internal override ColorPropertyValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        // Validate runs before the color is read, so its checks apply before TryParse ever sees
        // the first value.
        values.Validate();
        ColorValue color;
        // A failed TryParse throws on the first value, so the caller sees which token could not be
        // read as a color.
        if (!new SelectorParser().TryParse(values.FirstValue, out color))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new ColorPropertyValue(values.FirstValue, color);
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new BorderLeftColorValue();
    }

    internal static BorderLeftColorValue CreateDefault()
    {
        // The default is a ColorValue created with its parameterless constructor.
        return new BorderLeftColorValue(new ColorValue());
    }
}
