/*
 * Maps speak-as values between the SpeakAs enum and CSS. ToCssKeyword checks an enum value,
 * TryReadToken takes the token type a TokenReader reports, and TryParse matches hyphenated keyword
 * text. All three paths cover the same five members: Normal, SpellOut, Digits, LiteralPunctuation
 * and NoPunctuation. Unknown input is handled differently by path: ToCssKeyword and TryParse throw
 * ArgumentException, while TryReadToken returns false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class SpeakAsConverter : CssEnumConverter<SpeakAs>
{
    /// <summary>
    /// Only the five defined members pass; any other numeric value cast to SpeakAs throws
    /// ArgumentException.
    /// </summary>
    public override string ToCssKeyword(SpeakAs value)
    {
        switch (value)
        {
            case SpeakAs.Normal:
            case SpeakAs.SpellOut:
            case SpeakAs.Digits:
            case SpeakAs.LiteralPunctuation:
            case SpeakAs.NoPunctuation:
                return "";
            default:
                throw new System.ArgumentException();
        }
    }

    public override bool TryReadToken(TokenReader reader, out SpeakAs result)
    {
        switch (reader.ReadTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = SpeakAs.Normal;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpellOut:
                result = SpeakAs.SpellOut;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDigits:
                result = SpeakAs.Digits;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLiteralPunctuation:
                result = SpeakAs.LiteralPunctuation;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoPunctuation:
                result = SpeakAs.NoPunctuation;
                return true;
            // Normal is assigned only to satisfy the out parameter; the false return is what marks
            // the token as unmatched.
            default:
                result = SpeakAs.Normal;
                return false;
        }
    }

    public override bool TryParse(string text, out SpeakAs result)
    {
        // Lowercasing makes matching case-insensitive, so "Spell-Out" gives SpeakAs.SpellOut; the
        // hyphen must still be present, so "spellout" falls to the default and throws, and a null
        // text throws before matching.
        switch (text.ToLower())
        {
            case "normal":
                result = SpeakAs.Normal;
                return true;
            case "spell-out":
                result = SpeakAs.SpellOut;
                return true;
            case "digits":
                result = SpeakAs.Digits;
                return true;
            case "literal-punctuation":
                result = SpeakAs.LiteralPunctuation;
                return true;
            case "no-punctuation":
                result = SpeakAs.NoPunctuation;
                return true;
            default:
                throw new System.ArgumentException();
        }
    }
}
