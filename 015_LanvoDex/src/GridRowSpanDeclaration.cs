/*
 * Declares the grid row span property as a NumberProperty. Only a plain integer is accepted, and
 * the default span is one.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSpanDeclaration : CssPropertyValue<NumberProperty>
{
    internal GridRowSpanDeclaration(Token name, IList<Token> tokens) : base(PropertyType.GridRowSpan, name, tokens)
    {
    }

    private GridRowSpanDeclaration(NumberProperty value) : base(PropertyType.GridRowSpan, value)
    {
    }

    private GridRowSpanDeclaration()
    {
    }

    /// <summary>
    /// Only the first value's kind is checked. Integer tokens are wrapped directly, while other
    /// kinds, such as a decimal number or a keyword, throw with that token.
    /// </summary>
    internal override NumberProperty ParseValue(IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        if (values.FirstValue.Kind == TokenType.Integer)
        {
            return new NumberProperty(values.FirstValue);
        }
        throw new UnexpectedTokenException(values.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new GridRowSpanDeclaration();
    }

    /// <summary>
    /// The value constructor is private, so outside parsing this is the only way to get a preset
    /// span; the preset is 1.
    /// </summary>
    internal static GridRowSpanDeclaration CreateDefault()
    {
        return new GridRowSpanDeclaration(NumberProperty.CreateOne());
    }
}
