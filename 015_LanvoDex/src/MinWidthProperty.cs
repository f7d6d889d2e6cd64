/*
 * Holds a min-width declaration as a NumberProperty. ParseValue accepts only a length, and Initial
 * starts at zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MinWidthProperty : CssPropertyValue<NumberProperty>
{
    internal MinWidthProperty(Token name, IList<Token> tokens) : base(PropertyType.MinWidth, name, tokens) { }

    internal MinWidthProperty(NumberProperty value) : base(PropertyType.MinWidth, value) { }

    private MinWidthProperty() { }

    /// <summary>
    /// A length.
    /// </summary>
    internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        CssLength length;
        // No keyword branch exists, so the first token must parse as a length. The parser here is
        // built with false, unlike the no-argument parser that MarginRight and OutlineWidth use.
        if (!new CssValueParser(false).TryParse(values.FirstValue, out length))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        // The source token is kept together with the parsed length.
        return new NumberProperty(values.FirstValue, length);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new MinWidthProperty();
    }

    public static MinWidthProperty Initial
    {
        get { return new MinWidthProperty(NumberProperty.CreateZero()); }
    }
}
