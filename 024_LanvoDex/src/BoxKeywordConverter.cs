/// <summary>
/// Converts between the Box enumeration and its three CSS keywords border-box, padding-box and
/// content-box, in both directions. Text parsing lowercases its input, so BORDER-BOX is accepted.
/// Token parsing works from the lexer's keyword token types instead of text.
/// </summary>
internal class BoxKeywordConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.Box>
{
    public override string ConvertToString(LanvoDex.General.Paper.Css.Model.Box box)
    {
        switch (box)
        {
            case LanvoDex.General.Paper.Css.Model.Box.BorderBox:
                return "border-box";
            case LanvoDex.General.Paper.Css.Model.Box.PaddingBox:
                return "padding-box";
            case LanvoDex.General.Paper.Css.Model.Box.ContentBox:
                return "content-box";
            // Any Box value other than the three named members throws ArgumentException.
            default:
                throw new System.ArgumentException("Box");
        }
    }

    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.Box result)
    {
        string lower;
        if ((lower = text.ToLower()) != null)
        {
            if (lower == "border-box")
            {
                result = LanvoDex.General.Paper.Css.Model.Box.BorderBox;
                return true;
            }
            else
            {
                if (lower == "padding-box")
                {
                    result = LanvoDex.General.Paper.Css.Model.Box.PaddingBox;
                    return true;
                }
                else
                {
                    if (lower == "content-box")
                    {
                        result = LanvoDex.General.Paper.Css.Model.Box.ContentBox;
                        return true;
                    }
                }
            }
        }

        // Unrecognized text throws ArgumentException here instead of returning false, unlike the
        // token overload below.
        throw new System.ArgumentException("border-box or padding-box or content-box.");
    }

    public override bool TryParse(CssTerm term, out LanvoDex.General.Paper.Css.Model.Box result)
    {
        switch (term.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBorderBox:
                result = LanvoDex.General.Paper.Css.Model.Box.BorderBox;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPaddingBox:
                result = LanvoDex.General.Paper.Css.Model.Box.PaddingBox;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContentBox:
                result = LanvoDex.General.Paper.Css.Model.Box.ContentBox;
                return true;
            // Any other token type returns false with result set to BorderBox, so callers must
            // check the return value before using result.
            default:
                result = LanvoDex.General.Paper.Css.Model.Box.BorderBox;
                return false;
        }
    }
    public BoxKeywordConverter() { }
}
