/*
 * Parses and holds font-size-adjust by wrapping the declaration's first value in a NumberProperty,
 * with no keyword or unit check here.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : CssPropertyValue<NumberProperty>
{
    internal FontSizeAdjustProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.FontSizeAdjust, firstToken, tokenList)
    {
    }

    internal FontSizeAdjustProperty(NumberProperty val): base(PropertyType.FontSizeAdjust, val)
    {
    }

    private FontSizeAdjustProperty()
    {
    }

    internal override NumberProperty ParseValue(IList<Token> tokens)
    {
        DeclarationValues declarationValues = new DeclarationValues(Reader(), tokens);
        return new NumberProperty(declarationValues.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new FontSizeAdjustProperty();
    }

    public static FontSizeAdjustProperty CreateDefault()
    {
        // The default is NumberProperty's initial value, tagged with the FontSizeAdjust property
        // type.
        return new FontSizeAdjustProperty(NumberProperty.CreateInitial());
    }
}
