/// <summary>
/// Turns a token list into border-image component properties. Each component is chosen from the
/// token's kind, and for numbers and lengths also from the token's position in the list.
/// ParseValues walks the tokens once and appends to the supplied ComponentList. It throws
/// UnexpectedTokenException if that list ends up empty. CreateItems builds the default set of five
/// components, and CreateInstance gives the base class a bare instance to fill.
/// </summary>
internal class BackgroundProperty : MultiValueProperty {
    internal BackgroundProperty(Token token, System.Collections.Generic.IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, values)
    {
    }

    private BackgroundProperty()
        : base()
    {
    }

    protected override ComponentList ParseValues(System.Collections.Generic.IList<Token> values, ComponentList components)
    {
        // Zero-based index of the current token in the whole list. It advances for every token,
        // including ones whose kind matches no case, so skipped tokens still shift the positions
        // of later numbers.
        int position = 0;
        foreach (Token value in values)
        {
            LanvoDex.General.Paper.Css.Parser.TokenType current = value.Kind;
            switch (current)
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
                    // A numeric or length token's role follows its index: 1 becomes slice, 2 width
                    // and 3 outset. At index 0 or 4 and beyond it is dropped. For example, in
                    // [url, 10px, 5px, 2px], 10px is slice, 5px width and 2px outset, while a
                    // leading 10px would be ignored.
                    if (position == 1)
                    {
                        components.Add(new BorderImageSliceProperty(Reader(), new Token[] { value }));
                    }
                    else if (position == 2)
                    {
                        components.Add(new BorderImageWidthProperty(Reader(), new Token[] { value }));
                    }
                    else if (position == 3)
                    {
                        components.Add(new BorderImageOutsetProperty(Reader(), new Token[] { value }));
                    }
                    break;
                // url and none become the source component wherever they appear.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    components.Add(new BorderImageSourceProperty(Reader(), new Token[] { value }));
                    break;
                // Each of the four repeat keywords becomes a repeat component on its own, so two
                // such keywords add two entries.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRound:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpace:
                    components.Add(new BorderImageRepeatProperty(Reader(), new Token[] { value }));
                    break;
                // auto maps to width regardless of its position, unlike numeric width values,
                // which must sit at index 2.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                    components.Add(new BorderImageWidthProperty(Reader(), new Token[] { value }));
                    break;
                // fill maps to slice regardless of its position.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFill:
                    components.Add(new BorderImageSliceProperty(Reader(), new Token[] { value }));
                    break;
            }

            position++;
        }

        // Tokens of unhandled kinds are skipped without error. If components is still empty, from
        // an empty list or from only unmatched tokens, the throw below is reached.
        if (components.GetCount() != 0)
        {
            return components;
        }

        throw new UnexpectedTokenException(Reader());
    }

    protected override ComponentList CreateItems()
    {
        // One default per component kind that ParseValues can produce: source, slice, outset,
        // width and repeat.
        ComponentList a = new ComponentList();
        a.Add(BorderImageSourceProperty.CreateDefault());
        a.Add(BorderImageSliceProperty.CreateDefault());
        a.Add(BorderImageOutsetProperty.GetInitial());
        a.Add(BorderImageWidthProperty.CreateInitial());
        a.Add(BorderImageRepeatProperty.CreateDefault());
        return a;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BackgroundProperty();
    }
}
