/*
 * Maps the SpeakAs enum to and from text and CSS tokens for an EnumConverter<SpeakAs>. Formatting
 * an enum value, parsing a lowercased string and matching a token's Type are three independent
 * overloads of one method, with no shared state. The string and token overloads differ on failure:
 * the string overload throws, while the token overload returns false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakAsConverter : EnumConverter<SpeakAs>
{
    /// <summary>
    /// Each of the five members returns its own PdfNamedAction.b call; an undefined value throws
    /// ArgumentException.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c(SpeakAs A_0)
    {
        switch (A_0)
        {
            case SpeakAs.Normal:
            {
                return PdfNamedAction.b("", 1);
            }
            case SpeakAs.SpellOut:
            {
                return PdfNamedAction.b("", 1);
            }
            case SpeakAs.Digits:
            {
                return PdfNamedAction.b("", 1);
            }
            case SpeakAs.LiteralPunctuation:
            {
                return PdfNamedAction.b("", 1);
            }
            case SpeakAs.NoPunctuation:
            {
                return PdfNamedAction.b("", 1);
            }
        }
        throw new System.ArgumentException(PdfNamedAction.b("", 1));
    }

    /// <summary>
    /// KeywordDigits maps here to SpeakAs.Digits, while SpeakNumeralConverter maps the same token
    /// type to SpeakNumeral.Digits, so the converter chosen decides the result.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(CssToken A_0, out SpeakAs A_1)
    {
        switch (A_0.Type)
        {
            case TokenType.KeywordSpellOut:
            {
                A_1 = SpeakAs.SpellOut;
                return true;
            }
            case TokenType.KeywordDigits:
            {
                A_1 = SpeakAs.Digits;
                return true;
            }
            case TokenType.KeywordLiteralPunctuation:
            {
                A_1 = SpeakAs.LiteralPunctuation;
                return true;
            }
            case TokenType.KeywordNoPunctuation:
            {
                A_1 = SpeakAs.NoPunctuation;
                return true;
            }
            case TokenType.KeywordNormal:
            {
                A_1 = SpeakAs.Normal;
                return true;
            }
        }
        // Unrecognized token types set A_1 to Normal and return false, which is the same A_1 a
        // real KeywordNormal token gives, so only the return value separates the two.
        A_1 = SpeakAs.Normal;
        return false;
    }

    public override bool __n5feceb66ffc86f38d952786c(string A_0, out SpeakAs A_1)
    {
        string a;

        // Lowercasing uses current-culture rules, and a null A_0 throws NullReferenceException
        // here before any comparison.
        if ((a = A_0.ToLower()) == null)
        {
            throw new System.ArgumentException(PdfNamedAction.b("", 3));
        }

        // Checks run Normal, SpellOut, Digits, LiteralPunctuation, NoPunctuation; the first equal
        // comparison sets A_1.
        if (a == PdfNamedAction.b("", 3))
        {
            A_1 = SpeakAs.Normal;
            return true;
        }

        if (a == PdfNamedAction.b("", 3))
        {
            A_1 = SpeakAs.SpellOut;
            return true;
        }

        if (a == PdfNamedAction.b("", 3))
        {
            A_1 = SpeakAs.Digits;
            return true;
        }

        if (a == PdfNamedAction.b("", 3))
        {
            A_1 = SpeakAs.LiteralPunctuation;
            return true;
        }

        if (a == PdfNamedAction.b("", 3))
        {
            A_1 = SpeakAs.NoPunctuation;
            return true;
        }

        // Text matching none of the five throws ArgumentException, so this overload never returns
        // false.
        throw new System.ArgumentException(PdfNamedAction.b("", 3));
    }
}
