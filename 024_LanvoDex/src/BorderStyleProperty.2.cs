/// <summary>
/// Spreads one to four border-style tokens over four per-side items, always appended as
/// TopSideItem, RightSideItem, BorderSideItem and LeftSideItem. The token count decides which token
/// each item receives, and zero or more than four tokens raise UrlParseException against the name
/// token. CreateInitialValues gives the same four items in the same order with their initial
/// values.
/// </summary>
internal class BorderStyleProperty : AnimationPropertyBase
{
    internal BorderStyleProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderStyle, nameToken, valueTokens)
    {

    }

    private BorderStyleProperty()
    {
    }
    protected override PropertyList2 ParseValues(System.Collections.Generic.IList<CssTokenReader> tokens, PropertyList2 values)
    {
        // Each item gets a one-element array holding a single token, so the token types are not
        // checked in this method.
        switch (tokens.Count)
        {
            case 0:
                throw new UrlParseException(GetNameToken());
            // One token, for example "solid", is copied into all four items.
            case 1:
                values.Add(new TopSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new RightSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new BorderSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new LeftSideItem(GetNameToken(), new[] { tokens[0] }));
                break;
            // Example "solid dotted": top and right get solid, BorderSideItem and left get dotted.
            case 2:
                values.Add(new TopSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new RightSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new BorderSideItem(GetNameToken(), new[] { tokens[1] }));
                values.Add(new LeftSideItem(GetNameToken(), new[] { tokens[1] }));
                break;
            // Example "a b c": top gets a, right gets c, BorderSideItem and left both get b.
            case 3:
                values.Add(new TopSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new RightSideItem(GetNameToken(), new[] { tokens[2] }));
                values.Add(new BorderSideItem(GetNameToken(), new[] { tokens[1] }));
                values.Add(new LeftSideItem(GetNameToken(), new[] { tokens[1] }));
                break;
            // Four tokens: top takes index 0, left 1, right 2 and BorderSideItem 3.
            case 4:
                values.Add(new TopSideItem(GetNameToken(), new[] { tokens[0] }));
                values.Add(new RightSideItem(GetNameToken(), new[] { tokens[2] }));
                values.Add(new BorderSideItem(GetNameToken(), new[] { tokens[3] }));
                values.Add(new LeftSideItem(GetNameToken(), new[] { tokens[1] }));
                break;
            // Five or more tokens are rejected as a whole, again at the name token.
            default:
                throw new UrlParseException(GetNameToken());
        }
        return values;
    }

    protected override PropertyList2 CreateInitialValues()
    {
        PropertyList2 list = new PropertyList2();
        list.Add(TopSideItem.CreateInitial());
        list.Add(RightSideItem.CreateInitial());
        list.Add(BorderSideItem.CreateInitial());
        list.Add(LeftSideItem.CreateInitial());
        return list;
    }

    protected override TypedCssProperty<CssNode> CreateDefault()
    {
        return new BorderStyleProperty();
    }
}
