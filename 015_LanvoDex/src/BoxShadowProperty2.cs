/// <summary>
/// Holds the box-shadow property as a ShadowList, built either from a declaration token with its
/// value tokens or from a ready list. ParseValue throws UnexpectedTokenException for an empty token
/// list and otherwise passes all tokens to ShadowList. CreateInitial starts from
/// ShadowList.CreateNone(), and CreateInstance gives the base class a blank instance.
/// </summary>
internal class BoxShadowProperty2 : CssPropertyValue<ShadowList>
{
    internal BoxShadowProperty2(Token token, System.Collections.Generic.IList<Token> tokens) 
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, token, tokens)
    {
    }

    internal BoxShadowProperty2(ShadowList value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, value)
    {
    }

    private BoxShadowProperty2()
    {
    }

    internal override ShadowList ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        return new ShadowList(tokens);
    }

    protected override CssPropertyValue<ShadowList> CreateInstance()
    {
        return new BoxShadowProperty2();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BoxShadowProperty2 CreateInitial() { return new BoxShadowProperty2(ShadowList.CreateNone()); }
}
