/// <summary>
/// Turns the terms of a background shorthand into component values, choosing the component class
/// for each term from its token type and, for numbers and lengths, from its position in the list.
/// Components are appended to the list the caller passes in. CreateDefaultValues supplies one
/// default per component kind.
/// </summary>
internal class BackgroundValueParser : CssShorthandBase
{
    internal BackgroundValueParser(CssTerm nameTerm, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, nameTerm, values)
    {
    }
    private BackgroundValueParser()
    {
    }
    
    /// <summary>
    /// index counts every term, including terms no case matches, so a numeric term's meaning
    /// depends on its absolute place. At 1 it becomes a FillValue, at 2 a BorderImageWidthFactory
    /// and at 3 a LengthValue, while at 0 or past 3 it is dropped. For example, url(a) 10px 2
    /// repeat yields UrlValue, FillValue, BorderImageWidthFactory and RepeatValue.
    /// </summary>
    protected override ComponentList ParseValues(System.Collections.Generic.IList<CssTerm> values, ComponentList result)
    {
        int index = 0;
        foreach (CssTerm term in values)
        {
            LanvoDex.General.Paper.Css.Parser.TokenType tokenType = term.GetTokenType();
            switch (tokenType)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
                    if (index == 1)
                    {
                        result.Add(new FillValue(GetNameTerm(), new CssTerm[] {term}));
                    }
                    else if (index == 2)
                    {
                        result.Add(new BorderImageWidthFactory(GetNameTerm(), new CssTerm[] {term}));
                    }
                    else if (index == 3)
                    {
                        result.Add(new LengthValue(GetNameTerm(), new CssTerm[] {term}));
                    }
                    break;
                // The none keyword goes to the same UrlValue component as url terms.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    result.Add(new UrlValue(GetNameTerm(), new CssTerm[] {term}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRound:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpace:
                    result.Add(new RepeatValue(GetNameTerm(), new CssTerm[] {term}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                    result.Add(new BorderImageWidthFactory(GetNameTerm(), new CssTerm[] {term}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill:
                    result.Add(new FillValue(GetNameTerm(), new CssTerm[] {term}));
                    break;
            }
            index++;
        }

        // Throws when the list is still empty after the loop. For example, a lone 10px sits at
        // index 0 and adds nothing; entries already in the passed list also count toward the
        // total.
        if (result.GetCount() == 0)
        {
            throw new CssParseException(GetNameTerm());
        }

        return result;
    }
    
    /// <summary>
    /// Holds one default per component kind, in the order url, fill, length, width, repeat.
    /// </summary>
    protected override ComponentList CreateDefaultValues()
    {
        ComponentList val = new ComponentList();
        val.Add(UrlValue.Default());
        val.Add(FillValue.Default());
        val.Add(LengthValue.Default());
        val.Add(BorderImageWidthFactory.Default());
        val.Add(RepeatValue.Default());
        return val;
    }
    
    /// <summary>
    /// Returns a fresh parser built through the private constructor, with no name term or values.
    /// </summary>
    protected override CssProperty2<BackgroundValue> CreateInstance()
    {
        return new BackgroundValueParser();
    }

}
