internal class UniversalSelector : ValueBase
{
    private string prefix;
    private bool anyElement;

    internal UniversalSelector() : base(TokenReader.Empty())
    {
        anyElement = true;
    }

    internal UniversalSelector(TokenReader reader) : base(reader)
    {
        if (reader.Type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            anyElement = true;
            return;
        }

        if (reader.Type != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAttribute)
        {
            throw new CssParseException(reader);
        }

        TokenEnumerator tokens = CssTokenPatterns.CreateSequence(reader.Value, new LanvoDex.General.Paper.Css.Parser.TokenType[]
        {
            LanvoDex.General.Paper.Css.Parser.TokenType.Ident
        });
        tokens.MoveNext();
        tokens.MoveNext();
        prefix = tokens.CurrentToken().Value();
    }

    protected override string BuildSelector()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int c = 12;
        if (!IsAnyElement())
        {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", c), Prefix());
        }
        else
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", c));
        }
        return builder.ToString();
    }

    public static UniversalSelector Create()
    {
        return new UniversalSelector();
    }

    public bool IsAnyElement()
    {
        return anyElement;
    }

    public string Prefix()
    {
        return prefix;
    }
}
