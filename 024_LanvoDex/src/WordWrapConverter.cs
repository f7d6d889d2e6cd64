/// <summary>
/// Converts the WordWrap enum to and from CSS text and parser tokens. Format maps Normal and
/// BreakWord to text and throws for any other value. TryParse lowercases its input and compares it
/// with keyword strings. It returns true on a match and throws ArgumentException otherwise, so it
/// never returns false. TryParseToken reads the reader's current token type, maps the Normal and
/// BreakWord keyword tokens, and returns false for any other token.
/// </summary>
internal class WordWrapConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.WordWrap>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.WordWrap value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.WordWrap.Normal:
                return LanvoDex.Actions.PdfNamedAction.b("", 15);
            case LanvoDex.General.Paper.Css.Model.WordWrap.BreakWord:
                return LanvoDex.Actions.PdfNamedAction.b("", 15);
            default:
                // Any other enum value gets no text, and an ArgumentException is thrown.
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.WordWrap result)
    {
        string text;
        if ((text = value.ToLower()) != null)
        {
            // The input is compared after lowercasing, so differing letter case in the source
            // still matches.
            if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
            {
                result = LanvoDex.General.Paper.Css.Model.WordWrap.Normal;
                return true;
            }

            if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
            {
                result = LanvoDex.General.Paper.Css.Model.WordWrap.BreakWord;
                return true;
            }
        }

        // Unrecognized text ends here with an exception, not a false return.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    public override bool TryParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.WordWrap result)
    {
        switch (reader.CurrentTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.WordWrap.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBreakWord:
                result = LanvoDex.General.Paper.Css.Model.WordWrap.BreakWord;
                return true;
            default:
                // The out parameter must be assigned, so Normal is set. Callers must rely on the
                // false return rather than this value.
                result = LanvoDex.General.Paper.Css.Model.WordWrap.Normal;
                return false;
        }
    }
}
