/*
 * Models border-bottom-right-radius as a ValuePair built from the declaration tokens, with
 * ValuePair.CreateZero as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The 'border-bottom-right-radius' property.
/// </summary>
internal class BorderBottomRightRadiusProperty : CssPropertyValue<ValuePair>
{
    internal BorderBottomRightRadiusProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.BorderBottomRightRadius, cascadeToken, tokens)
    {
    }


    internal override ValuePair ParseValue(IList<Token> tokens)
    {
        // An empty token list is rejected with an UnexpectedTokenException built from this
        // property's reader, before ValuePair ever sees it.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(this.Reader());
        }

        // Every token is passed on to ValuePair, not only the first one.
        return new ValuePair(tokens);
    }


    internal BorderBottomRightRadiusProperty(ValuePair dimension)
        : base(PropertyType.BorderBottomRightRadius, dimension)
    {
    }


    private BorderBottomRightRadiusProperty()
        : base()
    {
    }


    protected override CssPropertyValue<ValuePair> CreateInstance()
    {
        return new BorderBottomRightRadiusProperty();
    }


    public static BorderBottomRightRadiusProperty InitialBorderBottomRightRadius()
    {
        return new BorderBottomRightRadiusProperty(ValuePair.CreateZero());
    }
}
