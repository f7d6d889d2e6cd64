/// <summary>
/// Turns a border-left value into a list of sub-items, one per value group, choosing each item's
/// class from the first token of the group. CssSelectorHelper.GroupValues splits the tokens, and
/// ParseValues appends an item per group in source order, raising UrlParseException on an empty
/// value or an unlisted token type. CreateInitialValues builds the three-item starting list, and
/// CreateDefault returns a bare instance through the private constructor.
/// </summary>
internal class BorderLeftProperty : AnimationPropertyBase
{
    internal BorderLeftProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderLeft, nameToken, valueTokens)
    {

    }

    /// <summary>
    /// Used only by CreateDefault, so the instance it makes carries no name token and no values.
    /// </summary>
    private BorderLeftProperty()
    {
    }
    protected override PropertyList2 ParseValues(System.Collections.Generic.IList<CssTokenReader> tokens, PropertyList2 values)
    {
        // With no value token to point at, the error is reported against the property name token.
        if (tokens.Count == 0)
        {
            throw new UrlParseException(GetNameToken());
        }
        // Only the group's first token is inspected; the whole group, extra tokens included, goes
        // to the item constructor unchecked here.
        foreach (System.Collections.Generic.IList<CssTokenReader> group in CssSelectorHelper.GroupValues(tokens))
        {
            CssTokenReader token = group[0];
            switch (token.GetTokenType())
            {
                // Hex colors and plain identifiers are stored as a BorderWidthItem.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                    values.Add(new BorderWidthItem(GetNameToken(), group));
                    break;
                // Each of the ten line-style keywords yields a BorderSideItem.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHidden:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGroove:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRidge:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInset:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOutset:
                    values.Add(new BorderSideItem(GetNameToken(), group));
                    break;
                // The thin, medium and thick keywords and lengths in any of the listed units yield
                // a BorderStyleItem.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThin:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordThick:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                    values.Add(new BorderStyleItem(GetNameToken(), group));
                    break;
                // Url and Color tokens share the default path, so a group starting with either
                // raises UrlParseException at that token.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                default:
                    throw new UrlParseException(token);
            }
        }
        // The caller's list is returned with items appended; nothing limits how many items of one
        // kind are added, so "solid dotted" adds two BorderSideItems.
        return values;
    }

    /// <summary>
    /// Starting list order is style item, width item, side item.
    /// </summary>
    protected override PropertyList2 CreateInitialValues()
    {
        PropertyList2 list = new PropertyList2();
        list.Add(BorderStyleItem.CreateInitial());
        list.Add(BorderWidthItem.CreateInitial());
        list.Add(BorderSideItem.CreateInitial());
        return list;
    }

    protected override TypedCssProperty<CssNode> CreateDefault()
    {
        return new BorderLeftProperty();
    }
}
