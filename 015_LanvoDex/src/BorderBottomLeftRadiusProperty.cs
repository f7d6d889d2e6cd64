/*
 * Models border-bottom-left-radius as a ValuePair built from the declaration tokens, with
 * ValuePair.CreateZero as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The 'border-bottom-left-radius' property.
/// </summary>
internal class BorderBottomLeftRadiusProperty : CssPropertyValue<ValuePair>
{
    internal BorderBottomLeftRadiusProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.BorderBottomLeftRadius, cascadeToken, tokens)
    {
    }


    internal override ValuePair ParseValue(IList<Token> tokens)
    {
        // An empty declaration has nothing to build from, so it is rejected with an
        // UnexpectedTokenException tied to this property's reader.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(this.Reader());
        }

        // The whole token list, not just its first entry, is handed to ValuePair.
        return new ValuePair(tokens);
    }


    internal BorderBottomLeftRadiusProperty(ValuePair dimension)
        : base(PropertyType.BorderBottomLeftRadius, dimension)
    {
    }


    private BorderBottomLeftRadiusProperty()
        : base()
    {
    }


    protected override CssPropertyValue<ValuePair> CreateInstance()
    {
        return new BorderBottomLeftRadiusProperty();
    }


    public static BorderBottomLeftRadiusProperty InitialBorderBottomLeftRadius()
    {
        return new BorderBottomLeftRadiusProperty(ValuePair.CreateZero());
    }
}
