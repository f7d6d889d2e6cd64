/*
 * Expands a border-style shorthand of one to four tokens into four sub-properties, added in the
 * order BorderTopStyleProperty, BorderColorProperty, BorderStyleSubProperty, BorderSideProperty,
 * each built from the name token and one value token. Token positions map to the slots top-style,
 * side, color and style-sub, and positions that are not given copy earlier ones.
 * DefaultSubProperties returns the same four in the same order, and CreateInstance supplies a
 * blank instance through the parameterless constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BorderStyleProperty : PropertyBase
{
    internal BorderStyleProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.BorderStyle, token, tokens)
    {

    }
    BorderStyleProperty()
    {

    }
    /// <summary>
    /// Returns the list passed in after appending to it; zero tokens or more than four throw
    /// ParseException at the name token before anything is appended.
    /// </summary>
    protected override CssValueList ParseShorthand(IList<TokenReader> tokens, CssValueList properties)
    {
        if (tokens.Count == 0)
        {
            throw new ParseException(NameToken());
        }
        else if (tokens.Count == 1)
        {
            properties.Add(new BorderTopStyleProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderColorProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderStyleSubProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderSideProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
        }
        else if (tokens.Count == 2)
        {
            // Two tokens: the first fills top-style and color, the second fills style-sub and
            // side, so "a b" gives a, a, b, b in add order.
            properties.Add(new BorderTopStyleProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderColorProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderStyleSubProperty(NameToken(), new TokenReader[]
			{
				tokens[1]
			}));
            properties.Add(new BorderSideProperty(NameToken(), new TokenReader[]
			{
				tokens[1]
			}));
        }
        else if (tokens.Count == 3)
        {
            // Three tokens: color takes the third, while style-sub repeats the side value from the
            // second, so "a b c" gives top a, color c, style-sub b, side b.
            properties.Add(new BorderTopStyleProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderColorProperty(NameToken(), new TokenReader[]
			{
				tokens[2]
			}));
            properties.Add(new BorderStyleSubProperty(NameToken(), new TokenReader[]
			{
				tokens[1]
			}));
            properties.Add(new BorderSideProperty(NameToken(), new TokenReader[]
			{
				tokens[1]
			}));
        }
        else if (tokens.Count == 4)
        {
            // Four tokens map one each: top-style 0, side 1, color 2, style-sub 3.
            properties.Add(new BorderTopStyleProperty(NameToken(), new TokenReader[]
			{
				tokens[0]
			}));
            properties.Add(new BorderColorProperty(NameToken(), new TokenReader[]
			{
				tokens[2]
			}));
            properties.Add(new BorderStyleSubProperty(NameToken(), new TokenReader[]
			{
				tokens[3]
			}));
            properties.Add(new BorderSideProperty(NameToken(), new TokenReader[]
			{
				tokens[1]
			}));
        }
        else
        {
            throw new ParseException(NameToken());
        }
        return properties;
    }
    protected override CssValueList DefaultSubProperties()
    {
        return new CssValueList
        {
            BorderTopStyleProperty.Default(),
            BorderColorProperty.Default(),
            BorderStyleSubProperty.Default(),
            BorderSideProperty.Default()
        };
    }
    protected override ValueProperty<CssValueType> CreateInstance()
    {
        return new BorderStyleProperty();
    }
}
