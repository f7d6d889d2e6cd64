/*
 * Converts between the Break enum and its text and token forms. Format maps each of the nine
 * members to a string literal. The TokenReader overload of TryParse switches on a TokenType and
 * returns false with Auto when nothing matches. The string overload looks the lowercased token up
 * in a dictionary from literals to integer codes 0 to 8, then maps the code to a member, and
 * throws ArgumentException on a miss. The dictionary is built on a call that finds
 * CssKeywordCache.ᢌ null and is stored there, so later string parses reuse it.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections.Generic;

internal class BreakConverter : sprᴉ<LanvoDex.General.Paper.Css.Model.Break>
{
    /// <summary>
    /// A value outside the nine named members leaves the switch and throws ArgumentException.
    /// Because each member appears once, the order of the cases has no effect.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.Break value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.Break.Column:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.Right:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.Auto:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.AvoidPage:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.AvoidColumn:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.Avoid:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.Always:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.Left:
                return "";

            case LanvoDex.General.Paper.Css.Model.Break.Page:
                return "";
        }
        throw new ArgumentException("");
    }

    public override bool TryParse(string token, out LanvoDex.General.Paper.Css.Model.Break result)
    {
        int num;
        // The token is lowercased before lookup, so differently cased spellings of the same text
        // reach the same entry. A null token throws NullReferenceException here, before the cache
        // is touched.
        string key = token.ToLower();
        // The dictionary is created only while CssKeywordCache.ᢌ is null and is then assigned to
        // it, so later calls go straight to the lookup.
        if (CssKeywordCache.ᢌ == null)
        {
            // The capacity of 9 matches the nine entries added below, one per Break member.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
            // Each literal maps to an integer code rather than directly to the enum. The switch
            // below turns the code into a member: code 0 gives Auto and code 8 gives AvoidColumn.
            dictionary.Add("", 0);
            dictionary.Add("", 1);
            dictionary.Add("", 2);
            dictionary.Add("", 3);
            dictionary.Add("", 4);
            dictionary.Add("", 5);
            dictionary.Add("", 6);
            dictionary.Add("", 7);
            dictionary.Add("", 8);
            CssKeywordCache.ᢌ = dictionary;
        }
        if (CssKeywordCache.ᢌ.TryGetValue(key, out num))
        {
            // Codes follow the order in which the entries were added. For example, a hit returning
            // 5 selects Break.Page and a hit returning 7 selects AvoidPage.
            switch (num)
            {
                case 0:
                    result = LanvoDex.General.Paper.Css.Model.Break.Auto;
                    return true;

                case 1:
                    result = LanvoDex.General.Paper.Css.Model.Break.Always;
                    return true;

                case 2:
                    result = LanvoDex.General.Paper.Css.Model.Break.Avoid;
                    return true;

                case 3:
                    result = LanvoDex.General.Paper.Css.Model.Break.Left;
                    return true;

                case 4:
                    result = LanvoDex.General.Paper.Css.Model.Break.Right;
                    return true;

                case 5:
                    result = LanvoDex.General.Paper.Css.Model.Break.Page;
                    return true;

                case 6:
                    result = LanvoDex.General.Paper.Css.Model.Break.Column;
                    return true;

                case 7:
                    result = LanvoDex.General.Paper.Css.Model.Break.AvoidPage;
                    return true;

                case 8:
                    result = LanvoDex.General.Paper.Css.Model.Break.AvoidColumn;
                    return true;
            }
        }
        // A lookup miss, or a code with no matching case, ends here, so this overload throws
        // instead of returning false.
        throw new ArgumentException("");
    }

    public override bool TryParse(TokenReader tokenator, out LanvoDex.General.Paper.Css.Model.Break result)
    {
        // Maps each of nine keyword token types directly to its member, without the dictionary
        // used by the string overload.
        switch (tokenator.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                result = LanvoDex.General.Paper.Css.Model.Break.Auto;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlways:
                result = LanvoDex.General.Paper.Css.Model.Break.Always;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoid:
                result = LanvoDex.General.Paper.Css.Model.Break.Avoid;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                result = LanvoDex.General.Paper.Css.Model.Break.Left;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                result = LanvoDex.General.Paper.Css.Model.Break.Right;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPage:
                result = LanvoDex.General.Paper.Css.Model.Break.Page;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordColumn:
                result = LanvoDex.General.Paper.Css.Model.Break.Column;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoidPage:
                result = LanvoDex.General.Paper.Css.Model.Break.AvoidPage;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAvoidColumn:
                result = LanvoDex.General.Paper.Css.Model.Break.AvoidColumn;
                return true;
        }
        // Any other token type yields Auto with false. Since Auto is also a valid parse, only the
        // return value separates success from failure.
        result = LanvoDex.General.Paper.Css.Model.Break.Auto;
        return false;
    }
}
