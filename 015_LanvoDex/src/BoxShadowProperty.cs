/*
 * Represents the box-shadow style property: tokens become a BoxShadowValue through TypedValue, and
 * Default supplies a shadow of none.
 */
using System.Collections.Generic;

internal class BoxShadowProperty : TypedStyleProperty<BoxShadowValue>
{
    internal BoxShadowProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
         : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, token, tokens)
    {
    }
    
    internal BoxShadowProperty(BoxShadowValue value)
         : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, value)
    {
    }

    private BoxShadowProperty()
    {
    }

    internal override BoxShadowValue TypedValue(System.Collections.Generic.IList<TokenReader> tokens)
    {
        // An empty token list is rejected with the property kind rather than a token, because
        // there is no token to point at; any other list is handed whole to BoxShadowValue.
        if (tokens.Count == 0)
        {
            
            throw new CssParseException(PropertyKind());
        }
        
        return new BoxShadowValue(tokens);
    }

    protected override TypedStyleProperty<BoxShadowValue> CreateInstance()
    {
        
        return new BoxShadowProperty();
    }
    
    public static BoxShadowProperty Default()
    {
        
        return new BoxShadowProperty(BoxShadowValue.CreateNone());
    }
}
