/// <summary>
/// Builds a shorthand value from CSS terms. ParseValues sorts each term by its token type into one
/// of four groups (color, decoration line, line style, keyword), then appends one value item per
/// non-empty group. CreateDefaultValues supplies one item of each kind in the same order.
/// CreateInstance gives the base class a blank instance through the private constructor.
/// </summary>
internal class BackgroundProperty : FontPropertyBase
{
    #region 构造方法
 
    internal BackgroundProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, term, terms)
    {
    }
 
    private BackgroundProperty()
    {
    }
    #endregion
    #region 重写方法
 
    /// <summary>
    /// Appends to the passed-in list and returns that same list. Terms are read once, left to
    /// right, and each keeps its input order inside its group.
    /// </summary>
    protected override CssValueList ParseValues(System.Collections.Generic.IList<CssTerm> terms, CssValueList values)
    {
        // An empty term list has nothing to group, so it fails at once. The exception is built
        // from imk(), since no single term is at fault.
        if (terms.Count == 0)
        {
            throw new CssParseException(imk());
        }
        System.Collections.Generic.List<CssTerm> colorTerms = new System.Collections.Generic.List<CssTerm>();
        System.Collections.Generic.List<CssTerm> decorationTerms = new System.Collections.Generic.List<CssTerm>();
        System.Collections.Generic.List<CssTerm> styleTerms = new System.Collections.Generic.List<CssTerm>();
        System.Collections.Generic.List<CssTerm> keywordTerms = new System.Collections.Generic.List<CssTerm>();
        int index;
        CssTerm term;
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        for (index = 0; index < terms.Count; index++)
        {
            term = terms[index];
            tokenType = term.wji();
            switch (tokenType)
            {
                // Any plain Ident term is treated as a color here, alongside Color and Hexcolor
                // tokens.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                    colorTerms.Add(term);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
                    decorationTerms.Add(term);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
                    styleTerms.Add(term);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
                    keywordTerms.Add(term);
                    break;
                // Any other token type rejects the whole value, and the exception carries the
                // offending term. Items already grouped are never added to values, because adding
                // only happens after the loop.
                default:
                    throw new CssParseException(term);
            }
        }
        // Items are appended in a fixed order whatever the input order. For token types
        // [KeywordWavy, Ident, KeywordUnderline, Ident], the result gains a ColorItem holding both
        // Ident terms, then a TextDecorationItem, then a LineStyleItem, and no KeywordValueItem.
        if (colorTerms.Count != 0)
        {
            values.Add(new ColorItem(imk(), colorTerms));
        }
        if (decorationTerms.Count != 0)
        {
            values.Add(new TextDecorationItem(imk(), decorationTerms));
        }
        if (styleTerms.Count != 0)
        {
            values.Add(new LineStyleItem(imk(), styleTerms));
        }
        if (keywordTerms.Count != 0)
        {
            values.Add(new KeywordValueItem(imk(), keywordTerms));
        }
        return values;
    }
    protected override CssValueList CreateDefaultValues()
    {
        // One item of each of the four kinds, in the same order ParseValues uses, so a default has
        // every group filled.
        CssValueList tmp = new CssValueList();
        tmp.Add(ColorItem.adwf());
        tmp.Add(TextDecorationItem.aiyt());
        tmp.Add(LineStyleItem.ahhs());
        tmp.Add(KeywordValueItem.aiys());
        return tmp;
    }
    protected override PropertyBase<ShorthandValue> CreateInstance()
    {
        return new BackgroundProperty();
    }
    #endregion
}
