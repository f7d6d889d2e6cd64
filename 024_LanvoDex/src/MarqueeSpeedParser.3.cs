/*
 * Converts marquee speed values to and from text: one method turns a MarqueeSpeed into a string,
 * and two TryParse overloads read a speed from a CSS term or from a plain string.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedParser : ValueConverter<MarqueeSpeed>
{
    public override string ToScalarExpression(MarqueeSpeed enumeration)
    {
        int gq = 10;

        // Normal, Slow and Fast each return the result of DecodeString; any other value throws
        // ArgumentException.
        switch (enumeration)
        {
            case MarqueeSpeed.Normal:
            case MarqueeSpeed.Slow:
            case MarqueeSpeed.Fast:
                return PdfNamedAction.DecodeString("rotate-l1:contents", gq);

            default:
                throw new System.ArgumentException(PdfNamedAction.DecodeString("rotate-l1:contents", gq));
        }
    }

    public override bool TryParse(CssTerm term, out MarqueeSpeed value)
    {
        // normal maps to Normal, and slow and fast to their own values; anything else returns
        // false with value set to Slow to satisfy the out parameter.
        if (term.GetPrimitiveType() != TokenType.KeywordNormal)
        {
            switch (term.GetPrimitiveType())
            {
                case TokenType.KeywordSlow:
                    value = MarqueeSpeed.Slow;
                    return true;
                case TokenType.KeywordFast:
                    value = MarqueeSpeed.Fast;
                    return true;
                default:
                    value = MarqueeSpeed.Slow;
                    return false;
            }
        }

        value = MarqueeSpeed.Normal;
        return true;
    }

    public override bool TryParse(string expr, out MarqueeSpeed value)
    {
        // Input is lowercased before comparison; unlike the term overload, no match throws
        // ArgumentException instead of returning false.
        string str = expr.ToLower();

        if (str == PdfNamedAction.DecodeString("rotate-l1:contents", 11))
        {
            value = MarqueeSpeed.Slow;
            return true;
        }

        if (str == PdfNamedAction.DecodeString("rotate-l1:contents", 11))
        {
            value = MarqueeSpeed.Normal;
            return true;
        }

        if (str == PdfNamedAction.DecodeString("rotate-l1:contents", 11))
        {
            value = MarqueeSpeed.Fast;
            return true;
        }

        throw new System.ArgumentException(PdfNamedAction.DecodeString("rotate-l1:contents", 11));
    }
}
