/// <summary>
/// Parses a column-rule value of one to three tokens, each classified on its own by ParseItem as a
/// color, a line-style keyword or a length, and appended in source order. ParseValues walks the
/// tokens with an enumerator and stops after the third; empty input or a fourth token raises
/// UrlParseException. No check stops two items of one kind, so "red blue" gives two ColorItems.
/// CreateInitialValues supplies a keyword item, a black color item and a length item.
/// </summary>
internal class ColumnRuleProperty : AnimationPropertyBase
{
    internal ColumnRuleProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRule, nameToken, valueTokens)
    {

    }

    private ColumnRuleProperty()
    {
    }
    protected override PropertyList2 ParseValues(System.Collections.Generic.IList<CssTokenReader> tokens, PropertyList2 values)
    {
        if (tokens.Count == 0)
        {
            throw new UrlParseException(GetNameToken());
        }
        // Each MoveNext both advances and tells whether another token exists; the first call
        // always succeeds because the count was checked above.
        System.Collections.Generic.IEnumerator<CssTokenReader> enumerator = tokens.GetEnumerator();
        enumerator.MoveNext();
        values.Add(ParseItem(enumerator.Current));
        // One or two tokens end the parse early with that many items.
        if (!enumerator.MoveNext())
        {
            return values;
        }
        values.Add(ParseItem(enumerator.Current));
        if (!enumerator.MoveNext())
        {
            return values;
        }
        values.Add(ParseItem(enumerator.Current));
        // A fourth token means too many values, and the error points at that token rather than at
        // the name.
        if (enumerator.MoveNext())
        {
            throw new UrlParseException(enumerator.Current);
        }
        return values;
    }

    protected override PropertyList2 CreateInitialValues()
    {
        // This fixed keyword, color, length order is independent of the source order that parsed
        // values keep.
        PropertyList2 list = new PropertyList2();
        list.Add(KeywordItem.CreateInitial());
        list.Add(ColorItem.FromColor(System.Drawing.Color.Black));
        list.Add(LengthItem.CreateInitial());
        return list;
    }

    /// <summary>
    /// Maps a single token to its item by token type; Color tokens count as colors here and bare
    /// numbers count as lengths.
    /// </summary>
    private CssPropertyBase ParseItem(CssTokenReader token)
    {
        switch (token.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
            case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                return new ColorItem(GetNameToken(), new[] { token });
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
                return new KeywordItem(GetNameToken(), new[] { token });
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
            case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
                return new LengthItem(GetNameToken(), new[] { token });
            // Url tokens and any type not listed above are rejected at the offending token.
            case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
            default:
                throw new UrlParseException(token);
        }
    }

    protected override TypedCssProperty<CssNode> CreateDefault()
    {
        return new ColumnRuleProperty();
    }
}
