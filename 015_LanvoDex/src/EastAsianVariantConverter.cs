/*
 * Converts FontVariantEastAsian values to and from their keyword literals for the ten supported
 * values. Format picks the literal for a value. The string TryParse lower-cases the input, looks
 * it up in a keyword-to-index table that is cached in CharacterMaps on the first call, and turns
 * the index into a value through a switch. The token TryParse maps the next token type from a
 * TokenReader straight to a value. Format and the string parser share LiteralName.Normal for the
 * normal keyword, so a formatted Normal parses back.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Scanner;

internal class EastAsianVariantConverter : CssValueCreator<FontVariantEastAsian>
{
    /// <summary>
    /// Each of the ten values has one literal. Any value outside the enum reaches the
    /// ArgumentException after the switch.
    /// </summary>
    public override string Format(FontVariantEastAsian value)
    {
        switch (value)
        {
            case FontVariantEastAsian.Normal:
                return LiteralRetriever.Get(LiteralName.Normal);
            case FontVariantEastAsian.Simplified:
                return LiteralRetriever.Get(LiteralName.KeywordSimplified);
            case FontVariantEastAsian.Traditional:
                return LiteralRetriever.Get(LiteralName.KeywordTraditional);
            case FontVariantEastAsian.Jis78:
                return LiteralRetriever.Get(LiteralName.KeywordJis78);
            case FontVariantEastAsian.Jis83:
                return LiteralRetriever.Get(LiteralName.KeywordJis83);
            case FontVariantEastAsian.Jis90:
                return LiteralRetriever.Get(LiteralName.KeywordJis90);
            case FontVariantEastAsian.Jis04:
                return LiteralRetriever.Get(LiteralName.KeywordJis04);
            case FontVariantEastAsian.FullWidth:
                return LiteralRetriever.Get(LiteralName.KeywordFullWidth);
            case FontVariantEastAsian.ProportionalWidth:
                return LiteralRetriever.Get(LiteralName.KeywordProportionalWidth);
            case FontVariantEastAsian.Ruby:
                return LiteralRetriever.Get(LiteralName.KeywordRuby);
        }
        throw new ArgumentException(value.ToString());
    }

    public override bool TryParse(string str, out FontVariantEastAsian decoration)
    {
        int value;
        // Lower-casing uses the current culture, so mixed-case input matches only when the stored
        // literals are lower-case.
        var str2 = str.ToLower();

        // The table is built once and reused by later calls. Its capacity of ten matches the ten
        // entries added, and Add throws if any two literals are equal.
        if (CharacterMaps.EastAsianVariantValues == null)
        {
            Dictionary<string, int> possibleValues = new Dictionary<string, int>(10);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.Normal), 0);
            // Numbers follow the order in which entries are added here, not the order of Format or
            // the enum. The JIS entries take 1 to 4 and Simplified takes 5, so reordering these
            // lines means changing the switch below to match.
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordJis78), 1);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordJis83), 2);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordJis90), 3);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordJis04), 4);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordSimplified), 5);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordTraditional), 6);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordFullWidth), 7);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordProportionalWidth), 8);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordRuby), 9);
            CharacterMaps.EastAsianVariantValues = possibleValues;
        }

        // For example, the KeywordJis90 literal in any letter case finds 3 and yields Jis90. A
        // miss skips the switch entirely.
        if (CharacterMaps.EastAsianVariantValues.TryGetValue(str2, out value))
        {
            switch (value)
            {
                case 0:
                    decoration = FontVariantEastAsian.Normal;
                    return true;
                case 1:
                    decoration = FontVariantEastAsian.Jis78;
                    return true;
                case 2:
                    decoration = FontVariantEastAsian.Jis83;
                    return true;
                case 3:
                    decoration = FontVariantEastAsian.Jis90;
                    return true;
                case 4:
                    decoration = FontVariantEastAsian.Jis04;
                    return true;
                case 5:
                    decoration = FontVariantEastAsian.Simplified;
                    return true;
                case 6:
                    decoration = FontVariantEastAsian.Traditional;
                    return true;
                case 7:
                    decoration = FontVariantEastAsian.FullWidth;
                    return true;
                case 8:
                    decoration = FontVariantEastAsian.ProportionalWidth;
                    return true;
                case 9:
                    decoration = FontVariantEastAsian.Ruby;
                    return true;
            }
        }
        // Text not in the table throws here, so the string overload returns only true.
        throw new ArgumentException(str);
    }

    public override bool TryParse(TokenReader tokenStream, out FontVariantEastAsian decoration)
    {
        // One token is read and mapped directly. Here Normal comes from TokenType.KeywordNormal
        // rather than from a literal lookup.
        switch (tokenStream.Next())
        {
            case TokenType.KeywordJis04:
                decoration = FontVariantEastAsian.Jis04;
                return true;
            case TokenType.KeywordJis78:
                decoration = FontVariantEastAsian.Jis78;
                return true;
            case TokenType.KeywordJis83:
                decoration = FontVariantEastAsian.Jis83;
                return true;
            case TokenType.KeywordJis90:
                decoration = FontVariantEastAsian.Jis90;
                return true;
            case TokenType.KeywordSimplified:
                decoration = FontVariantEastAsian.Simplified;
                return true;
            case TokenType.KeywordTraditional:
                decoration = FontVariantEastAsian.Traditional;
                return true;
            case TokenType.KeywordFullWidth:
                decoration = FontVariantEastAsian.FullWidth;
                return true;
            case TokenType.KeywordNormal:
                decoration = FontVariantEastAsian.Normal;
                return true;
            case TokenType.KeywordRuby:
                decoration = FontVariantEastAsian.Ruby;
                return true;
            case TokenType.KeywordProportionalWidth:
                decoration = FontVariantEastAsian.ProportionalWidth;
                return true;
            // An unmatched token returns false, with Normal set only to fill the out parameter.
            default:
                decoration = FontVariantEastAsian.Normal;
                return false;
        }
    }
}
