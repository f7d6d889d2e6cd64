/*
 * Converts the WordWrap values Normal and BreakWord to and from strings obtained from
 * PdfNamedAction.b and parser tokens. Format turns a value into text, and the two TryParse
 * overloads take either raw text or a token.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class WordWrapConverter : ValueParser2<WordWrap>
{
    public override string Format(WordWrap value)
    {
        switch (value)
        {
            case WordWrap.Normal:
                return PdfNamedAction.b("", 14);

            case WordWrap.BreakWord:
                return PdfNamedAction.b("", 14);

            default:
                throw new ArgumentException(PdfNamedAction.b("", 14));
        }
    }

    /// <summary>
    /// Lower-cases the raw text before comparing, and tests the Normal string before the BreakWord
    /// string.
    /// </summary>
    public override bool TryParse(string raw, out WordWrap value)
    {
        string text;
        if ((text = raw.ToLower()) != null)
        {
            if (text == PdfNamedAction.b("", 2))
            {
                value = WordWrap.Normal;
                return true;
            }
            if (text == PdfNamedAction.b("", 2))
            {
                value = WordWrap.BreakWord;
                return true;
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 2));
    }

    /// <summary>
    /// Token kinds other than the two keywords return false with value set to Normal, instead of
    /// throwing as the string overload does.
    /// </summary>
    public override bool TryParse(TokenReader token, out WordWrap value)
    {
        switch (token.Kind)
        {
            case TokenType.KeywordNormal:
                value = WordWrap.Normal;
                return true;

            case TokenType.KeywordBreakWord:
                value = WordWrap.BreakWord;
                return true;
        }
        value = WordWrap.Normal;
        return false;
    }
}
