/*
 * Converts the BorderImageRepeat enum to and from text: ToKeyword maps each of the four values to
 * a string from PdfNamedAction.b, TryParseKeyword maps a lower-cased string back by comparing it
 * with strings from the same calls, and TryParseTokens maps one of four keyword token types read
 * from a TokenReader. The three methods share no state and can be called in any order.
 */
using System;
using LanvoDex.Actions;

internal class BorderImageRepeatConverter : sprឿ<LanvoDex.General.Paper.Css.Model.BorderImageRepeat>
{
    public override string ToKeyword(global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat A_0)
    {
        // The same value 11 is passed to every PdfNamedAction.b call in this method.
        int num = 11;
        switch (A_0)
        {
            case global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch:
                return PdfNamedAction.b($"", num);
            
            case global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat:
                return PdfNamedAction.b($"", num);
            
            case global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round:
                return PdfNamedAction.b($"", num);
            
            case global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space:
                return PdfNamedAction.b($"", num);
            
        }
        // Reached only for a value outside the four named members, such as an integer cast to the
        // enum.
        throw new ArgumentException(PdfNamedAction.b($"", num));
    }
    public override bool TryParseKeyword(string A_0, out global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat A_1)
    {
        int num = 11;
        string text;
        // ToLower makes the match case-insensitive, and a null A_0 throws before any comparison is
        // made.
        if ((text = A_0.ToLower()) != null)
        {
            if (text == PdfNamedAction.b($"", num))
            {
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
                return true;
            }
            if (text == PdfNamedAction.b($"", num))
            {
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat;
                return true;
            }
            if (text == PdfNamedAction.b($"", num))
            {
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round;
                return true;
            }
            if (text == PdfNamedAction.b($"", num))
            {
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space;
                return true;
            }
        }
        // Unlike TryParseTokens, an unmatched string throws here instead of returning false, so
        // callers get either true or an exception.
        throw new ArgumentException(PdfNamedAction.b($"", num));
    }
    public override bool TryParseTokens(TokenReader A_0, out global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat A_1)
    {
        // Assigned first so the out parameter has a value on the false path, as C# requires.
        A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
        // Only the four keyword token types succeed; any other result returns false without
        // throwing.
        switch (A_0.ᜅ())
        {
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Repeat;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRound:
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Round;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStretch:
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Stretch;
                return true;
            case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpace:
                A_1 = global::LanvoDex.General.Paper.Css.Model.BorderImageRepeat.Space;
                return true;
            default:
                return false;
        }
    }
}
