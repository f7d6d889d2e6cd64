/*
 * Converts values of the DropInitialAfterAdjust enum to and from text, in three ways. Format turns
 * each of the eight members into a string constant. TryParse lowercases the input and looks it up
 * in a keyword dictionary shared through CssKeywordTable.ᯢ, which is built on the first call that
 * finds it null. It then turns the looked-up index into a member. TryParseToken skips string
 * matching: it switches on the token type returned by reader.ᜅ().
 */
using System;
using System.Collections.Generic;

internal class DropInitialAfterAdjustConverter : sprើ<LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust>
{
    /// <summary>
    /// Maps each member to its string constant through a switch. A value that is none of the eight
    /// named members, such as (DropInitialAfterAdjust)99, matches no case and reaches the throw.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Central:
                return LanvoDex.Actions.PdfNamedAction.String_29;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Middle:
                return LanvoDex.Actions.PdfNamedAction.String_30;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.AfterEdge:
                return LanvoDex.Actions.PdfNamedAction.String_31;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.TextAfterEdge:
                return LanvoDex.Actions.PdfNamedAction.String_27;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Ideographic:
                return LanvoDex.Actions.PdfNamedAction.String_32;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Alphabetic:
                return LanvoDex.Actions.PdfNamedAction.String_26;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Hanging:
                return LanvoDex.Actions.PdfNamedAction.String_33;
            case LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Mathematical:
                return LanvoDex.Actions.PdfNamedAction.String_34;
        }
        // Reached only by enum values outside the eight named members.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.String_35);
    }

    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust result)
    {
        string text;
        // ToLower uses the current culture. Lookups then use the dictionary's default ordinal
        // comparer, so only the lowercased form of the input is matched.
        if ((text = value.ToLower()) != null)
        {
            // The dictionary is built once and stored statically, so later calls, from this
            // converter or from any other code reading CssKeywordTable.ᯢ, reuse it.
            if (CssKeywordTable.ᯢ == null)
            {
                // The capacity of 8 equals the eight entries added, so the dictionary never grows
                // while it is filled. The same key added twice would make the initializer throw
                // ArgumentException.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8)
                {
                    {
                        LanvoDex.Actions.PdfNamedAction.String_24,
                        0
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_25,
                        1
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_26,
                        2
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_27,
                        3
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_29,
                        4
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_30,
                        5
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_34,
                        6
                    },
                    {
                        LanvoDex.Actions.PdfNamedAction.String_33,
                        7
                    }
                };
                // Publishing the table only after it is fully built means a reader never sees a
                // partly filled dictionary through this field.
                CssKeywordTable.ᯢ = dictionary;
            }
            int index;
            // The stored int is an index from 0 to 7, not the enum value itself, and the switch
            // below turns it into a member.
            if (CssKeywordTable.ᯢ.TryGetValue(text, out index))
            {
                // Each stored index from 0 to 7 has a case. For example, a key stored with index 2
                // yields AfterEdge.
                switch (index)
                {
                    case 0:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Central;
                        return true;
                    case 1:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Middle;
                        return true;
                    case 2:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.AfterEdge;
                        return true;
                    case 3:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.TextAfterEdge;
                        return true;
                    case 4:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Ideographic;
                        return true;
                    case 5:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Alphabetic;
                        return true;
                    case 6:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Hanging;
                        return true;
                    case 7:
                        result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Mathematical;
                        return true;
                }
            }
        }
        // Any text not found in the table ends here, so this method either returns true or throws.
        // It never returns false.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.String_35);
    }

    /// <summary>
    /// Works on an already tokenized keyword, so no casing or string comparison is involved here.
    /// </summary>
    public override bool TryParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust result)
    {
        // The token type read here decides the result on its own, and eight keyword token types
        // are accepted.
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.ᜅ();
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.TextAfterEdge;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Middle;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Alphabetic;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Ideographic;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Mathematical;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Central;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHanging:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Hanging;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.AfterEdge;
                return true;
            // The out parameter must be assigned before returning, so Central is set as a
            // placeholder. Callers should rely on the false return value, not on result.
            default:
                result = LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.Central;
                return false;
        }
    }
}
