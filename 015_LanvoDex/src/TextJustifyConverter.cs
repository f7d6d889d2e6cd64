/*
 * Converts text-justify values between the TextJustify enum and keyword text. Format writes each
 * of the seven members as its Keywords constant; TryParse reads a member back either from a
 * lowered string compared against those constants or from a Token's kind. A failed string parse
 * throws, while a failed token parse returns false with Auto in the result, so the two overloads
 * need different handling at the call site.
 */
using Spire;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextJustifyConverter : ValueParser2<TextJustify>
{
    public override string Format(TextJustify value)
    {
        switch (value)
        {
            case TextJustify.Auto:
                return Keywords.Auto;
            case TextJustify.None:
                return Keywords.None;
            case TextJustify.InterCluster:
                return Keywords.InterCluster;
            case TextJustify.InterIdeograph:
                return Keywords.InterIdeograph;
            case TextJustify.InterWord:
                return Keywords.InterWord;
            case TextJustify.Distribute:
                return Keywords.Distribute;
            case TextJustify.Kashida:
                return Keywords.Kashida;
            default:
                // Only a value outside the seven named members reaches this; the message is the
                // Auto keyword whatever the value.
                throw new ArgumentException(Keywords.Auto);
        }
    }

    public override bool TryParse(string value, out TextJustify result)
    {
        // Lowering gives case-insensitive matching against lowercase constants; a null value
        // throws here before any comparison.
        string keyword = value.ToLower();
        if (keyword == Keywords.Auto)
        {
            result = TextJustify.Auto;
            return true;
        }
        else if (keyword == Keywords.None)
        {
            result = TextJustify.None;
            return true;
        }
        else if (keyword == Keywords.InterWord)
        {
            result = TextJustify.InterWord;
            return true;
        }
        else if (keyword == Keywords.InterIdeograph)
        {
            result = TextJustify.InterIdeograph;
            return true;
        }
        else if (keyword == Keywords.InterCluster)
        {
            result = TextJustify.InterCluster;
            return true;
        }
        else if (keyword == Keywords.Distribute)
        {
            result = TextJustify.Distribute;
            return true;
        }
        else if (keyword == Keywords.Kashida)
        {
            result = TextJustify.Kashida;
            return true;
        }
        // An unmatched string throws, so this overload never actually returns false; every
        // successful path returns true.
        throw new ArgumentException(Keywords.Auto);
    }

    public override bool TryParse(Token token, out TextJustify result)
    {
        TokenType type = token.Kind;
        switch (type)
        {
            case TokenType.KeywordNone:
                result = TextJustify.None;
                return true;
            case TokenType.KeywordInterWord:
                result = TextJustify.InterWord;
                return true;
            case TokenType.KeywordInterIdeograph:
                result = TextJustify.InterIdeograph;
                return true;
            case TokenType.KeywordInterCluster:
                result = TextJustify.InterCluster;
                return true;
            case TokenType.KeywordDistribute:
                result = TextJustify.Distribute;
                return true;
            case TokenType.KeywordKashida:
                result = TextJustify.Kashida;
                return true;
            case TokenType.KeywordAuto:
                result = TextJustify.Auto;
                return true;
            default:
                // Auto here only satisfies the out parameter and equals the result for a real auto
                // token, so only the false return tells the two apart.
                result = TextJustify.Auto;
                return false;
        }
    }
}
