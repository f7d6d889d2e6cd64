/*
 * Declares the top padding property as a single NumberProperty. The value must parse as a CSS
 * length, and the default is zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PaddingTopDeclaration : CssPropertyValue<NumberProperty>
{
    internal PaddingTopDeclaration(Token name, IList<Token> tokens) : base(PropertyType.PaddingTop, name, tokens)
    {
    }

    internal PaddingTopDeclaration(NumberProperty value) : base(PropertyType.PaddingTop, value)
    {
    }

    private PaddingTopDeclaration()
    {
    }

    /// <summary>
    /// A length.
    /// </summary>
    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        // The values are validated first. The first value is then parsed with CssValueParser
        // constructed with false, and if no length can be read, that token is thrown as
        // unexpected. The returned property keeps both the original token and the parsed length.
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        CssLength length;
        if (!new CssValueParser(false).TryParse(values.FirstValue, out length))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new NumberProperty(values.FirstValue, length);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new PaddingTopDeclaration();
    }

    /// <summary>
    /// The default has no source token: an empty token with a length of 0 and the Number unit type.
    /// </summary>
    public static PaddingTopDeclaration CreateDefault()
    {
        return new PaddingTopDeclaration(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, CssUnitType.Number)));
    }
}
