/*
 * Converts the TextAlignLast enum, with seven values, to and from CSS text. Format switches on the
 * value, TryParse looks the lowercased string up in a static table that maps each text to an index
 * 0 to 6 and then turns the index into an enum value, and TryParseToken maps one token type read
 * from a TokenReader. The table is the only shared state; it is built on the first TryParse call
 * and reused by every later call on any instance.
 */
#pragma warning disable
using System;
using System.Collections.Generic;

internal class TextAlignLastHandler : CssValueHandler<LanvoDex.General.Paper.Css.Model.TextAlignLast>
{
    /// <summary>
    /// Maps each keyword text to an index that TryParse's switch turns into an enum value; null
    /// until the first TryParse call fills it.
    /// </summary>
    private static Dictionary<string, int> keywordIndex;

    /// <summary>
    /// Each of the seven enum values has its own case; any other value, such as an integer cast to
    /// TextAlignLast, reaches the ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.TextAlignLast value)
    {
        int id = 1;
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.Start:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.End:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.Left:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.Right:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.Center:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
            case LanvoDex.General.Paper.Css.Model.TextAlignLast.Justify:
                return LanvoDex.Actions.PdfNamedAction.Check("", id);
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParse(string input, out LanvoDex.General.Paper.Css.Model.TextAlignLast o)
    {
        int id = 7;
        // The table's keys are matched with the default comparer, which is case-sensitive, so
        // lowering the input here is what lets mixed-case text find an entry.
        string text = input.ToLower();
        // The table is filled in a local and stored in the field only after all seven Adds
        // succeed; if an Add throws, for example on a duplicate key, the field stays null and the
        // next call retries the build.
        if (keywordIndex == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            // Position matters: the n-th entry added gets index n-1, and the switch below reads
            // the indices in the alphabetical order of the enum names, so the fifth key added
            // (index 4) yields Left.
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 0);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 1);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 2);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 3);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 4);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 5);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.Check("", id), 6);
            keywordIndex = dictionary;
        }
        int num;
        // A miss skips the switch; a hit always lands on one of the seven cases because only the
        // indices 0 to 6 are stored.
        if (keywordIndex.TryGetValue(text, out num))
        {
            switch (num)
            {
                case 0:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto;
                    return true;
                case 1:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Center;
                    return true;
                case 2:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.End;
                    return true;
                case 3:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Justify;
                    return true;
                case 4:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Left;
                    return true;
                case 5:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Right;
                    return true;
                case 6:
                    o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Start;
                    return true;
            }
        }
        // Reached only when the text is not in the table; it throws instead of returning false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.Check("", id));
    }

    public override bool TryParseToken(TokenReader input, out LanvoDex.General.Paper.Css.Model.TextAlignLast o)
    {
        // Each of the seven keyword tokens maps to the enum value of the same name; any other
        // token type returns false with o set to Auto.
        LanvoDex.General.Paper.Css.Parser.TokenType type = input.ReadTokenType();
        switch (type)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordJustify:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Justify;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.End;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Start;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Left;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Center;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Right;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto;
                return true;
        }
        o = LanvoDex.General.Paper.Css.Model.TextAlignLast.Auto;
        return false;
    }
}
