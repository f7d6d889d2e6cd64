/// <summary>
/// Converts CaptionSide values to and from text. Format maps Top and Bottom to strings from
/// PdfNamedAction.b, TryParse compares lowercased input with such strings, and TryReadToken turns
/// the KeywordTop and KeywordBottom token types into members.
/// </summary>
internal class CaptionSideMapper : CssValueMapper<LanvoDex.General.Paper.Css.Model.CaptionSide> {
    public override string Format(LanvoDex.General.Paper.Css.Model.CaptionSide value)
{
        switch (value) {
            case LanvoDex.General.Paper.Css.Model.CaptionSide.Top:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            case LanvoDex.General.Paper.Css.Model.CaptionSide.Bottom:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);
            // This branch is reached only by values other than Top and Bottom, for example an
            // integer cast to CaptionSide, and it throws ArgumentException instead of returning
            // text.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }
    public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.CaptionSide result)
{
        // ToLower runs before any check, so a null text throws NullReferenceException here.
        string lower = text.ToLower();
        if (lower != null) {
            // Bottom is tested before Top, the reverse of Format's order, so text that passes this
            // first test becomes Bottom.
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                result = LanvoDex.General.Paper.Css.Model.CaptionSide.Bottom;
                return true;
            }
            if (lower == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                result = LanvoDex.General.Paper.Css.Model.CaptionSide.Top;
                return true;
            }
        }
        // Unmatched text throws rather than returning false, despite the Try prefix.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }
    public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.CaptionSide result)
{
        switch (reader.ReadTokenType()) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
                result = LanvoDex.General.Paper.Css.Model.CaptionSide.Top;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                result = LanvoDex.General.Paper.Css.Model.CaptionSide.Bottom;
                return true;
            default:
                // Top only fills the required out parameter; callers should rely on the false
                // result, not on this value.
                result = LanvoDex.General.Paper.Css.Model.CaptionSide.Top;
                return false;
        }
    }
}
