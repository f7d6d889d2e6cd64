using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Border image outset property parser
 */
internal class BorderImageOutsetProperty : CssPropertyValue<QuadLengths> {
    internal BorderImageOutsetProperty(Token token, IList<Token> tokens) : 
    base(PropertyType.BorderImageOutset, token, tokens)
    {
    }
    /*
     * Initialise a new border image outset with the given border image outset
     */
    internal BorderImageOutsetProperty(QuadLengths value) : base(PropertyType.BorderImageOutset, value)
    {
    }

    private BorderImageOutsetProperty()
    {
    }

    /*
     * Returns the border image outset lengths read from the given token list
     */
    internal override QuadLengths ParseValue(IList<Token> tokens)
    {
        if (tokens.Count == 0) {
            throw new UnexpectedTokenException(Reader());
        }

        return new QuadLengths(tokens);
    }

    /*
     * Create a new border image outset parser
     */
    protected override CssPropertyValue<QuadLengths> CreateInstance()
    {
        return new BorderImageOutsetProperty();
    }

    /*
     * Returns an initial border image outset
     */
    public static BorderImageOutsetProperty GetInitial()
    {
        return new BorderImageOutsetProperty(QuadLengths.GetInitial());
    }
}
