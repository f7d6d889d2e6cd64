/*
 * Reads a border-bottom-color declaration whose first value token must be a color. It stores that
 * color together with its token and records any trailing importance flag.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Values;
using System.Drawing;

internal class BorderBottomColorProperty : TypedStyleProperty<ColorPropertyValue>
{
    internal BorderBottomColorProperty(TokenReader component, IList<TokenReader> components)
        : base(PropertyType.BorderBottomColor, component, components)
    {
    }

    internal BorderBottomColorProperty(Color value)
        : base(PropertyType.BorderBottomColor, new ColorPropertyValue(TokenReader.Empty(), value))
    {
    }

    internal BorderBottomColorProperty(CssColor value)
        : base(PropertyType.BorderBottomColor, new ColorPropertyValue(TokenReader.Empty(), value))
    {
    }

    private BorderBottomColorProperty()
    {
    }

    internal override ColorPropertyValue TypedValue(IList<TokenReader> tokens)
    {
        // Advancing once makes Current point at the first value token before it is checked.
        ValueParser parser = new ValueParser(GetComponent(), tokens);
        parser.Advance();

        TokenReader cssKeyword = parser.Current();

        CssColor brush;
        // A token that StyleValueReader cannot read as a color aborts the whole declaration, with
        // that token reported as the error location.
        if (!new StyleValueReader().TryParse(cssKeyword, out brush))
        {
            throw new CssParseException(cssKeyword);
        }

        // Importance is read only after the color has parsed, so a rejected value never sets it.
        SetImportant(parser.ReadImportant());
        return new ColorPropertyValue(cssKeyword, brush);
    }

    protected override TypedStyleProperty<ColorPropertyValue> CreateInstance()
    {
        return new BorderBottomColorProperty();
    }

    internal static BorderBottomColorProperty CreateDefault()
    {
        return new BorderBottomColorProperty(new CssColor());
    }
}
