/*
 * Parses and holds a background colour. TypedValue reads the first value token, turns it into a
 * Color and records the important flag. Default builds a transparent colour tied to an empty
 * token.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundColorProperty : TypedStyleProperty<ColorPropertyValue>
{
    internal BackgroundColorProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.BackgroundColor, reader, tokens)
    {
    }

    private BackgroundColorProperty()
    {
    }

    private BackgroundColorProperty(Color color)
        : base(PropertyType.BackgroundColor, new ColorPropertyValue(TokenReader.Empty(), color))
    {
    }

    internal override ColorPropertyValue TypedValue(IList<TokenReader> tokens)
    {
        var stream = new ValueTokenStream(PropertyName(), tokens);
        stream.Read();
        // Only the first value token after Read is used. If the reader cannot turn it into a
        // Color, a CssParseException carrying that token is thrown and the important flag is left
        // unset.
        var colorValue = stream.Current();

        if (new StyleValueReader().TryParse(colorValue, out var color))
        {
            ((StyleProperty)this).SetImportant(stream.Important());
            return new ColorPropertyValue(colorValue, color);
        }

        throw new CssParseException(colorValue);
    }

    protected override TypedStyleProperty<ColorPropertyValue> CreateInstance()
    {
        return new BackgroundColorProperty();
    }

    public static BackgroundColorProperty Default()
    {
        return new BackgroundColorProperty(Color.Transparent);
    }
}
