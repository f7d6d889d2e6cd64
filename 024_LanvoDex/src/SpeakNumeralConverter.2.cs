/*
 * Converts SpeakNumeral values to and from text. ToText maps Digits and Continuous to text from
 * PdfNamedAction.b, TryReadText maps a keyword token type read from a CssTokenReader, and
 * TryParseText maps lowercased input by ordered comparisons.
 */
using System;

internal class SpeakNumeralConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.SpeakNumeral>
{
    public override string ToText(LanvoDex.General.Paper.Css.Model.SpeakNumeral A_0)
    {
        switch (A_0)
        {
            case LanvoDex.General.Paper.Css.Model.SpeakNumeral.Digits:

                return LanvoDex.Actions.PdfNamedAction.b("", 16);

            case LanvoDex.General.Paper.Css.Model.SpeakNumeral.Continuous:
                return LanvoDex.Actions.PdfNamedAction.b("", 16);

        }
        // Values other than Digits and Continuous, such as an integer cast to SpeakNumeral, throw
        // here.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    public override bool TryReadText(CssTokenReader A_0, out LanvoDex.General.Paper.Css.Model.SpeakNumeral A_1)
    {

        // Only the Digits and Continuous keyword token types succeed; anything else returns false
        // with Digits in the out value.
        switch (A_0.ReadTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDigits:
                A_1 = LanvoDex.General.Paper.Css.Model.SpeakNumeral.Digits;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContinuous:
                A_1 = LanvoDex.General.Paper.Css.Model.SpeakNumeral.Continuous;
                return true;
        }
        A_1 = LanvoDex.General.Paper.Css.Model.SpeakNumeral.Digits;
        return false;
    }

    public override bool TryParseText(string A_0, out LanvoDex.General.Paper.Css.Model.SpeakNumeral A_1)
    {

        // A null A_0 throws NullReferenceException here. Continuous is tested before Digits, and
        // text matching neither throws ArgumentException rather than returning false.
        string value = A_0.ToLower();
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 7))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.SpeakNumeral.Continuous;
            return true;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 7))
        {
            A_1 = LanvoDex.General.Paper.Css.Model.SpeakNumeral.Digits;
            return true;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));

    }

}
