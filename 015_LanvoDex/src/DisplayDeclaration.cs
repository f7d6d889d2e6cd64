/*
 * Declares the display property, whose DisplayValue is parsed straight from the declaration
 * tokens. The default instance holds the inline value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DisplayDeclaration : CssPropertyValue<DisplayValue>
{
    internal DisplayDeclaration(Token name, IList<Token> tokens) : base(PropertyType.Display, name, tokens)
    {
    }

    internal DisplayDeclaration(DisplayValue value) : base(PropertyType.Display, value)
    {
    }

    private DisplayDeclaration()
    {
    }

    /// <summary>
    /// All interpretation of the tokens, including validation, happens in the DisplayValue
    /// constructor.
    /// </summary>
    internal override DisplayValue ParseValue(IList<Token> tokens)
    {
        return new DisplayValue(tokens);
    }

    protected override CssPropertyValue<DisplayValue> CreateInstance()
    {
        return new DisplayDeclaration();
    }

    public static DisplayDeclaration CreateDefault()
    {
        return new DisplayDeclaration(DisplayValue.CreateInline());
    }
}
