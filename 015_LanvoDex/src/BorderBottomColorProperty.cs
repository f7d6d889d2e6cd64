/*
 * Holds border-bottom-color as a ColorPropertyValue, built from tokens or from a ready color,
 * which is then paired with an empty token. ParseValue validates the declaration values and reads
 * only the first one as a color.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderBottomColorProperty : CssPropertyValue<ColorPropertyValue>
{
    internal BorderBottomColorProperty(Token A_0, System.Collections.Generic.IList<Token> A_1) : base(PropertyType.BorderBottomColor, A_0, A_1)
    {
    }

    internal BorderBottomColorProperty(System.Drawing.Color A_0) : base(PropertyType.BorderBottomColor, new ColorPropertyValue(Token.CreateEmpty(), A_0))
    {
    }

    internal BorderBottomColorProperty(ColorValue A_0) : base(PropertyType.BorderBottomColor, new ColorPropertyValue(Token.CreateEmpty(), A_0))
    {
    }

    private BorderBottomColorProperty()
    {
    }

    internal override ColorPropertyValue ParseValue(IList<Token> A_0)
    {
        DeclarationValues values = new DeclarationValues(Reader(), A_0);
        values.Validate();
        ColorValue color;
        // A first value that SelectorParser cannot read as a color fails the whole declaration,
        // and the exception names that token.
        if (!new SelectorParser().TryParse(values.FirstValue, out color))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new ColorPropertyValue(values.FirstValue, color);
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new BorderBottomColorProperty();
    }

    internal static BorderBottomColorProperty DefaultValue()
    {
        // The default wraps a ColorValue made by its parameterless constructor.
        return new BorderBottomColorProperty(new ColorValue());
    }
}
