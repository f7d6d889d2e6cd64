/*
 * Holds the GridColumnSizing property as a NumberProperty built from the first declaration token.
 * The default pairs an empty token with the Auto length-or-keyword.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class GridColumnSizingProperty : CssPropertyValue<NumberProperty>
{
    internal GridColumnSizingProperty(Token expression, IList<Token> original) : base(PropertyType.GridColumnSizing, expression, original) { }
    /// <summary>
    /// This constructor is private, so outside this class an instance comes only from tokens or
    /// from CreateDefault.
    /// </summary>
    private GridColumnSizingProperty(NumberProperty GridColumnSizing) : base(PropertyType.GridColumnSizing, GridColumnSizing) { }
    private GridColumnSizingProperty() { }
    internal override NumberProperty ParseValue(IList<Token> expressions)
    {
        DeclarationValues parser = new DeclarationValues(Reader(), expressions);
        // No Validate call or kind check runs before the token is wrapped.
        return new NumberProperty(parser.FirstValue);
    }
    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new GridColumnSizingProperty();
    }
    internal static GridColumnSizingProperty CreateDefault()
    {
        // The empty token means the default carries Auto with no source text.
        return new GridColumnSizingProperty(new NumberProperty(Token.CreateEmpty(), LengthOrKeyword.Auto()));
    }
}
