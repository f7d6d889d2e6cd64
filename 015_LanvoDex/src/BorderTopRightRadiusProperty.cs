/// <summary>
/// Holds the top-right border radius as a ValuePair, built either from a declaration token with its
/// value tokens or from a ready pair. ParseValue rejects an empty token list with an
/// UnexpectedTokenException carrying Reader(); otherwise every token goes to ValuePair.
/// CreateInitial uses ValuePair.CreateZero(), and CreateInstance returns a blank instance to the
/// base class.
/// </summary>
internal class BorderTopRightRadiusProperty : CssPropertyValue<ValuePair>
{
    internal BorderTopRightRadiusProperty(Token token, System.Collections.Generic.IList<Token> tokens) 
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, token, tokens)
    {
    }

    internal BorderTopRightRadiusProperty(ValuePair value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopRightRadius, value)
    {
    }

    private BorderTopRightRadiusProperty()
    {
    }

    internal override ValuePair ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        return new ValuePair(tokens);
    }

    protected override CssPropertyValue<ValuePair> CreateInstance()
    {
        return new BorderTopRightRadiusProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopRightRadiusProperty CreateInitial() { return new BorderTopRightRadiusProperty(ValuePair.CreateZero()); }
}
