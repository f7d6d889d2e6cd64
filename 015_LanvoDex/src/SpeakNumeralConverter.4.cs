/*
 * Converts the two-member SpeakNumeral enum to and from text and CSS tokens through three
 * overloads of one EnumConverter<SpeakNumeral> method, which share no state.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakNumeralConverter : EnumConverter<SpeakNumeral>
{
    /// <summary>
    /// Digits and Continuous each return their own PdfNamedAction.b call, and any other value
    /// throws ArgumentException.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(SpeakNumeral A_0)
    {
        switch (A_0)
        {
            case SpeakNumeral.Digits:
            {
                return PdfNamedAction.b("", 11);
            }
            case SpeakNumeral.Continuous:
            {
                return PdfNamedAction.b("", 11);
            }
        }
        throw new System.ArgumentException(PdfNamedAction.b("", 11));
    }

    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out SpeakNumeral A_1)
    {
        switch (A_0.Type)
        {
            case TokenType.KeywordDigits:
            {
                A_1 = SpeakNumeral.Digits;
                return true;
            }
            case TokenType.KeywordContinuous:
            {
                A_1 = SpeakNumeral.Continuous;
                return true;
            }
        }

        // Any token type other than KeywordDigits and KeywordContinuous sets A_1 to Digits and
        // returns false without throwing.
        A_1 = SpeakNumeral.Digits;
        return false;
    }

    public override bool __n5feceb66ffc86f38d952786c(string A_0, out SpeakNumeral A_1)
    {
        string a;

        if ((a = A_0.ToLower()) == null)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 13));
        }

        // Continuous is tested before Digits, and text matching neither throws ArgumentException
        // rather than returning false.
        if (a == PdfNamedAction.b("", 13))
        {
            A_1 = SpeakNumeral.Continuous;
            return true;
        }

        if (a == PdfNamedAction.b("", 13))
        {
            A_1 = SpeakNumeral.Digits;
            return true;
        }

        throw new System.ArgumentException(PdfNamedAction.b("", 13));
    }
}
