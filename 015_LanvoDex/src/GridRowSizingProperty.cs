/*
 * Parses and holds grid-row-sizing by wrapping the first declaration value in a NumberProperty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridRowSizingProperty : CssPropertyValue<NumberProperty>
{
    internal GridRowSizingProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.GridRowSizing, firstToken, tokenList)
    {
    }

    /// <summary>
    /// This constructor is private, so an instance built from a value comes only from
    /// CreateDefault.
    /// </summary>
    private GridRowSizingProperty(NumberProperty val): base(PropertyType.GridRowSizing, val)
    {
    }

    private GridRowSizingProperty()
    {
    }

    internal static GridRowSizingProperty CreateDefault()
    {
        // The default pairs Token.CreateEmpty() with LengthOrKeyword.Auto() instead of parsing any
        // declaration text.
        return new GridRowSizingProperty(new NumberProperty(Token.CreateEmpty(), LengthOrKeyword.Auto()));
    }

    internal override NumberProperty ParseValue(IList<Token> tokens)
    {
        DeclarationValues declarationValues = new DeclarationValues(Reader(), tokens);
        return new NumberProperty(declarationValues.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new GridRowSizingProperty();
    }
}
