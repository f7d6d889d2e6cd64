/*
 * Converts caption placement (Top or Bottom) between the CaptionSide enum, its string form and a
 * CSS token, with all string text supplied by PdfNamedAction.b. Writing a value and parsing a
 * string both throw ArgumentException on anything unmapped, whereas the token overload returns
 * false so a caller can try another reading.
 */
#region Using directives
using  System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

internal class CaptionSideConverter : CssValueConverter<CaptionSide>
{
    #region Methods
    public override String ConvertToString(CaptionSide value)
    {
        switch (value)
        {
            case CaptionSide.Top:
                return PdfNamedAction.b("", 8);

            case CaptionSide.Bottom:
                return PdfNamedAction.b("", 8);
        }

        throw new ArgumentException(PdfNamedAction.b("", 8));
    }

    public override bool ConvertToValue(CssTokenReader token, out CaptionSide converted)
    {
        // Dispatches on the token kind returned by zcw; only the top and bottom keyword kinds
        // succeed, and any other kind drops to the false return below.
        switch (token.zcw())
        {
            case TokenType.KeywordTop:
                converted = CaptionSide.Top;
                return true;

            case TokenType.KeywordBottom:
                converted = CaptionSide.Bottom;
                return true;
        }

        converted = CaptionSide.Top;
        return false;
    }

    public override Boolean ConvertToValue(String value, out CaptionSide converted)
    {
        // Comparisons run top to bottom after lowercasing, and here Bottom is tested before Top,
        // so the first equal string decides which member is chosen.
        String lowered = value.ToLower();

        if (lowered == PdfNamedAction.b("", 0))
        {
            converted = CaptionSide.Bottom;
            return true;
        }

        if (lowered == PdfNamedAction.b("", 0))
        {
            converted = CaptionSide.Top;
            return true;
        }

        throw new ArgumentException(PdfNamedAction.b("", 0));
    }
    #endregion
}
