/*
 * Converts TextEmphasisStyle's eight members to and from text and tokens. Serialize gives a string
 * per member, and TryRead maps a keyword token from a TokenReader straight to a member. TryParse
 * on its first call fills a dictionary held in KeywordTable.ᢧ that maps eight strings to the
 * indexes 0 to 7, and later calls reuse it. That table is shared static state, and its index order
 * must stay in step with the switch that turns an index back into a member.
 */
using System;
using System.Collections.Generic;

internal class TextEmphasisStyleConverter : sprឿ<LanvoDex.General.Paper.Css.Model.TextEmphasisStyle>
{
    public override string Serialize(LanvoDex.General.Paper.Css.Model.TextEmphasisStyle value)
    {
        int stringKey = 17;

        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            case LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame:
                return LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            // A value outside the eight members, such as a cast integer, throws ArgumentException.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TextEmphasisStyle result)
    {
        int stringKey = 16;
        // Lowering is needed because the dictionary is built with the default comparer, which is
        // case-sensitive. A null value throws NullReferenceException here, before the table is
        // touched.
        string lower = value.ToLower();

        // This null check builds the table lazily on first use. Every later call skips straight to
        // the lookup.
        if (KeywordTable.ᢧ == null)
        {
            // The capacity of 8 equals the number of entries added, so the dictionary does not
            // need to grow while it is being filled.
            System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 1);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 2);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 3);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 4);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 5);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 6);
            table.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 7);
            // The field is assigned only after all eight entries are in the local table, so it
            // never holds a partly filled dictionary.
            KeywordTable.ᢧ = table;
        }

        int index;
        // A hit yields an index from 0 to 7, and the switch maps it following the order the
        // entries were added: for example, index 2 gives DoubleCircle and index 6 gives Sesame.
        // Reordering the Add calls without changing the switch would map strings to the wrong
        // members.
        if (KeywordTable.ᢧ.TryGetValue(lower, out index))
        {
            switch (index)
            {
                case 0:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle;
                    return true;
                case 1:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot;
                    return true;
                case 2:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle;
                    return true;
                case 3:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled;
                    return true;
                case 4:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
                    return true;
                case 5:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open;
                    return true;
                case 6:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame;
                    return true;
                case 7:
                    result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle;
                    return true;
            }
        }

        // A miss in the table ends here in ArgumentException. Any found index always returns
        // inside the switch, because only 0 to 7 were stored.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
    }

    public override bool TryRead(TokenReader reader, out LanvoDex.General.Paper.Css.Model.TextEmphasisStyle result)
    {
        // The token is tested against None and Circle first, then against the other six keyword
        // types in the switch. Each token matches at most one test, so the split does not change
        // the results.
        LanvoDex.General.Paper.Css.Parser.TokenType token = reader.ᜅ();

        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
            return true;
        }

        if (token == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCircle)
        {
            result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Circle;
            return true;
        }

        switch (token)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDot:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Dot;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDoubleCircle:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.DoubleCircle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFilled:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Filled;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Open;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSesame:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Sesame;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTriangle:
                result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.Triangle;
                return true;
        }

        // For any other token the out value is None, a placeholder the caller should ignore since
        // false is returned.
        result = LanvoDex.General.Paper.Css.Model.TextEmphasisStyle.None;
        return false;
    }
}
