/*
 * Converts vertical-align keywords between the VerticalAlign enum, tokens and strings. Format maps
 * each of the eight members to its resource text and throws for anything else. The token overload
 * of TryParse maps keyword token kinds and returns false otherwise. The string overload lowercases
 * the text and looks it up in a dictionary that is built on first use and kept in SymbolTables. It
 * then turns the stored index into a member through a switch.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Handle css property "vertical-align"
/// </summary>
internal class VerticalAlignConverter : ValueParser2<VerticalAlign>
{
    #region override

    #region String And Class
    public override string Format(VerticalAlign value)
    {
        switch (value)
        {
            case VerticalAlign.Baseline:
                return SR.VerticalAlign_Baseline;
            case VerticalAlign.Sub:
                return SR.VerticalAlign_Sub;
            case VerticalAlign.Super:
                return SR.VerticalAlign_Super;
            case VerticalAlign.Top:
                return SR.VerticalAlign_Top;
            case VerticalAlign.TextTop:
                return SR.VerticalAlign_TextTop;
            case VerticalAlign.Middle:
                return SR.VerticalAlign_Middle;
            case VerticalAlign.Bottom:
                return SR.VerticalAlign_Bottom;
            case VerticalAlign.TextBottom:
                return SR.VerticalAlign_TextBottom;
        }
        // Reached only for values outside the eight named members, such as an integer cast to
        // VerticalAlign.
        throw new ArgumentException(SR.NotSupport_OutOfEnum);
    }


    public override bool TryParse(Token term, out VerticalAlign value)
    {
        switch (term.Kind)
        {
            case TokenType.KeywordTop:
                value = VerticalAlign.Top;
                return true;
            case TokenType.KeywordBottom:
                value = VerticalAlign.Bottom;
                return true;
            case TokenType.KeywordBaseline:
                value = VerticalAlign.Baseline;
                return true;
            case TokenType.KeywordMiddle:
                value = VerticalAlign.Middle;
                return true;
            case TokenType.KeywordSub:
                value = VerticalAlign.Sub;
                return true;
            case TokenType.KeywordSuper:
                value = VerticalAlign.Super;
                return true;
            case TokenType.KeywordTextTop:
                value = VerticalAlign.TextTop;
                return true;
            case TokenType.KeywordTextBottom:
                value = VerticalAlign.TextBottom;
                return true;
        }
        // Baseline only fills the out parameter; callers must check the false return before using
        // it.
        value = VerticalAlign.Baseline;
        return false;
    }

    public override bool TryParse(string text, out VerticalAlign value)
    {
        // Lowercasing makes the lookup ignore case, provided the resource texts used as keys are
        // themselves lowercase.
        string lower = text.ToLower();
        // The table is built once and cached in a static field; later calls reuse it without
        // rebuilding.
        if (SymbolTables.NameIndex130 == null)
        {
            // The capacity of 8 matches the eight entries; Add throws on a duplicate key, so the
            // eight resource texts must differ.
            Dictionary<string, int> caseSensitiveArrays = new Dictionary<string, int>(8);
            caseSensitiveArrays.Add(SR.VerticalAlign_Baseline, 0);
            caseSensitiveArrays.Add(SR.VerticalAlign_Middle, 1);
            caseSensitiveArrays.Add(SR.VerticalAlign_Sub, 2);
            caseSensitiveArrays.Add(SR.VerticalAlign_Super, 3);
            caseSensitiveArrays.Add(SR.VerticalAlign_Top, 4);
            caseSensitiveArrays.Add(SR.VerticalAlign_TextTop, 5);
            caseSensitiveArrays.Add(SR.VerticalAlign_TextBottom, 6);
            caseSensitiveArrays.Add(SR.VerticalAlign_Bottom, 7);
            SymbolTables.NameIndex130 = caseSensitiveArrays;
        }
        int num;
        // A found index is turned into a member by the switch below; a missing key falls through
        // to the exception.
        if (SymbolTables.NameIndex130.TryGetValue(lower, out num))
        {
            switch (num)
            {
                case 0:
                    value = VerticalAlign.Baseline;
                    return true;
                case 1:
                    value = VerticalAlign.Middle;
                    return true;
                case 2:
                    value = VerticalAlign.Sub;
                    return true;
                case 3:
                    value = VerticalAlign.Super;
                    return true;
                case 4:
                    value = VerticalAlign.TextTop;
                    return true;
                case 5:
                    value = VerticalAlign.TextBottom;
                    return true;
                case 6:
                    value = VerticalAlign.Top;
                    return true;
                case 7:
                    value = VerticalAlign.Bottom;
                    return true;
            }
        }
        // Unlike the token overload, an unknown string throws instead of returning false.
        throw new ArgumentException(SR.InvalidFormat_KeyworkPropertyValue);
    }
    #endregion

    #endregion

    public VerticalAlignConverter()
    {
    }
}
