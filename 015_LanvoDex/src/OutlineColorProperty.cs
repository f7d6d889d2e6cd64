using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineColorProperty : CssPropertyValue<ColorOrCurrentColor>
{
    internal OutlineColorProperty(Token declaration, IList<Token> tokens)
        : base(PropertyType.OutlineColor, declaration, tokens)
    {
    }

    internal OutlineColorProperty(ColorOrCurrentColor sample)
        : base(PropertyType.OutlineColor, sample)
    {
    }

    private OutlineColorProperty()
    {
    }

    protected override CssPropertyValue<ColorOrCurrentColor> CreateInstance()
    {
        return new OutlineColorProperty();
    }

    /// <summary>
    /// The initial value is built from Token.CreateEmpty() rather than from a colour token. Parsing
    /// is left to the base class.
    /// </summary>
    public static OutlineColorProperty CreateInitial()
    {
        return new OutlineColorProperty(new ColorOrCurrentColor(Token.CreateEmpty()));
    }
}
