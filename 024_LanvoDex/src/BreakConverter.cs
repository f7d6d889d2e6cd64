/*
 * Converts Break values between text and tokens. Serialize and TryRead map the nine members one to
 * one. TryParse goes through a keyword dictionary that it builds on first use and stores in
 * AlignmentKeywordCache.BreakKeywords, so later calls from any instance reuse it. The private
 * Props enum gives each keyword an int for that dictionary, and a switch turns the int back into a
 * Break.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Extensions;

class BreakConverter : PaperCssValueParserBase<Break>
{
    public override string Serialize(Break value)
    {
        switch (value)
        {
            case Break.Auto: return CultureUtility.Lower + PaperPretendings.AutoStr + CultureUtility.Upper;
            case Break.Always: return CultureUtility.Lower + PaperPretendings.AlwaysStr + CultureUtility.Upper;
            case Break.Avoid: return CultureUtility.Lower + PaperPretendings.AvoidStr + CultureUtility.Upper;
            case Break.Left: return CultureUtility.Lower + PaperPretendings.LeftStr + CultureUtility.Upper;
            case Break.Right: return CultureUtility.Lower + PaperPretendings.RightStr + CultureUtility.Upper;
            case Break.Page: return CultureUtility.Lower + PaperPretendings.PageStr + CultureUtility.Upper;
            case Break.Column: return CultureUtility.Lower + PaperPretendings.ColumnStr + CultureUtility.Upper;
            case Break.AvoidPage: return CultureUtility.Lower + PaperPretendings.AvoidPageStr + CultureUtility.Upper;
            case Break.AvoidColumn: return CultureUtility.Lower + PaperPretendings.AvoidColumnStr + CultureUtility.Upper;
        }
        // Reached for any value outside the nine named members.
        throw new ArgumentException(PaperPretendings.BreakStr);
    }
    /// <summary>
    /// Lists the nine keywords in the same order as the switches below, so Auto is 0 and
    /// AvoidColumn is 8. These ints are what the cached dictionary stores.
    /// </summary>
    enum Props : int
    {
        Auto,
        Always,
        Avoid,
        Left,
        Right,
        Page,
        Column,
        AvoidPage,
        AvoidColumn,
    }
    public override bool TryParse(string keyword, out Break value)
    {
        var txt = keyword.ToLower();
        // The dictionary is filled only while the shared field is null, so only the first TryParse
        // call pays the build cost. Duplicate keys among the nine constants would make the
        // initializer throw ArgumentException.
        if (AlignmentKeywordCache.BreakKeywords == null)
        {
            AlignmentKeywordCache.BreakKeywords = new Dictionary<string, int>(9)
            {
                { PaperPretendings.Auto, (int)Props.Auto },
                { PaperPretendings.Always, (int)Props.Always },
                { PaperPretendings.Avoid, (int)Props.Avoid },
                { PaperPretendings.Left, (int)Props.Left },
                { PaperPretendings.Right, (int)Props.Right },
                { PaperPretendings.Page, (int)Props.Page },
                { PaperPretendings.Column, (int)Props.Column },
                { PaperPretendings.AvoidPage, (int)Props.AvoidPage },
                { PaperPretendings.AvoidColumn, (int)Props.AvoidColumn },
            };
        }
        int val;
        // The lookup uses the dictionary's default case-sensitive string comparison, so mixed-case
        // input can match only through the lowercasing above. For example, "Avoid" becomes
        // "avoid"; if that equals PaperPretendings.Avoid it yields 2, which the switch turns into
        // Break.Avoid. A miss throws rather than returning false.
        if (!AlignmentKeywordCache.BreakKeywords.TryGetValue(txt, out val))
        {
            throw new ArgumentException(PaperPretendings.BreakStr);
        }

        switch ((Props)val)
        {
            case Props.Auto: value = Break.Auto; return true;
            case Props.Always: value = Break.Always; return true;
            case Props.Avoid: value = Break.Avoid; return true;
            case Props.Left: value = Break.Left; return true;
            case Props.Right: value = Break.Right; return true;
            case Props.Page: value = Break.Page; return true;
            case Props.Column: value = Break.Column; return true;
            case Props.AvoidPage: value = Break.AvoidPage; return true;
            case Props.AvoidColumn: value = Break.AvoidColumn; return true;
        }

        // Reached only if the dictionary holds an int outside Props, which the initializer above
        // never stores.
        throw new ArgumentException(PaperPretendings.BreakStr);
    }

    public override bool TryRead(CssTokenReader parser, out Break result)
    {
        switch (parser.Get())
        {
            case TokenType.KeywordAuto: result = Break.Auto; return true;
            case TokenType.KeywordAlways: result = Break.Always; return true;
            case TokenType.KeywordAvoid: result = Break.Avoid; return true;
            case TokenType.KeywordLeft: result = Break.Left; return true;
            case TokenType.KeywordRight: result = Break.Right; return true;
            case TokenType.KeywordPage: result = Break.Page; return true;
            case TokenType.KeywordColumn: result = Break.Column; return true;
            case TokenType.KeywordAvoidPage: result = Break.AvoidPage; return true;
            case TokenType.KeywordAvoidColumn: result = Break.AvoidColumn; return true;
        }

        // Any other token gives false, with Break.Auto as the placeholder result.
        result = Break.Auto;
        return false;
    }
}
