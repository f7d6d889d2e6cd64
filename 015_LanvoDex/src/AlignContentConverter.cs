/*
 * Converts AlignContent values to and from their CSS keyword literals, which LiteralRetriever
 * supplies. Format turns a value into its literal. The string TryParse lower-cases the input,
 * looks it up in a keyword-to-index table that is built on first use and kept in CharacterMaps,
 * and then maps the index to a value. The token TryParse instead switches on the next token type
 * from a TokenReader. All three methods must cover the same six values.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Scanner;

internal class AlignContentConverter : CssValueCreator<AlignContent>
{
    /// <summary>
    /// Each of the six values maps to its literal; any other value, such as a cast integer outside
    /// the enum, falls through the switch to the ArgumentException below.
    /// </summary>
    public override string Format(AlignContent value)
    {
        switch (value)
        {
            case AlignContent.FlexStart:
                return LiteralRetriever.Get(LiteralName.KeywordFlexStart);
            case AlignContent.FlexEnd:
                return LiteralRetriever.Get(LiteralName.KeywordFlexEnd);
            case AlignContent.Center:
                return LiteralRetriever.Get(LiteralName.KeywordCenter);
            case AlignContent.SpaceBetween:
                return LiteralRetriever.Get(LiteralName.KeywordSpaceBetween);
            case AlignContent.SpaceAround:
                return LiteralRetriever.Get(LiteralName.KeywordSpaceAround);
            case AlignContent.Stretch:
                return LiteralRetriever.Get(LiteralName.KeywordStretch);
        }
        throw new ArgumentException(value.ToString());
    }

    public override bool TryParse(string str, out AlignContent cursor)
    {
        int value;
        // ToLower uses the current culture, so matching ignores letter case only as far as the
        // stored literals are lower-case.
        var str2 = str.ToLower();

        // The table is built once, by the first call that finds it null, and later calls reuse it.
        // Add throws if two literals are equal.
        if (CharacterMaps.AlignContentValues == null)
        {
            Dictionary<string, int> possibleValues = new Dictionary<string, int>(6);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordFlexStart), 0);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordFlexEnd), 1);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordCenter), 2);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordSpaceBetween), 3);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordSpaceAround), 4);
            possibleValues.Add(LiteralRetriever.Get(LiteralName.KeywordStretch), 5);
            CharacterMaps.AlignContentValues = possibleValues;
        }

        // The indices have meaning only inside this method, so each number added above must match
        // its case below. For example, the SpaceBetween literal in any letter case finds 3 and
        // yields SpaceBetween.
        if (CharacterMaps.AlignContentValues.TryGetValue(str2, out value))
        {
            switch (value)
            {
                case 0:
                    cursor = AlignContent.FlexStart;
                    return true;
                case 1:
                    cursor = AlignContent.FlexEnd;
                    return true;
                case 2:
                    cursor = AlignContent.Center;
                    return true;
                case 3:
                    cursor = AlignContent.SpaceBetween;
                    return true;
                case 4:
                    cursor = AlignContent.SpaceAround;
                    return true;
                case 5:
                    cursor = AlignContent.Stretch;
                    return true;
            }
        }
        // Text not in the table ends here, so this overload never returns false.
        throw new ArgumentException(str);
    }

    public override bool TryParse(TokenReader tokenStream, out AlignContent cursor)
    {
        // One token is read whatever its type. When none matches, cursor is set to FlexStart only
        // to fill the out parameter, and false is returned.
        switch (tokenStream.Next())
        {
            case TokenType.KeywordFlexStart:
                cursor = AlignContent.FlexStart;
                return true;
            case TokenType.KeywordFlexEnd:
                cursor = AlignContent.FlexEnd;
                return true;
            case TokenType.KeywordCenter:
                cursor = AlignContent.Center;
                return true;
            case TokenType.KeywordSpaceBetween:
                cursor = AlignContent.SpaceBetween;
                return true;
            case TokenType.KeywordSpaceAround:
                cursor = AlignContent.SpaceAround;
                return true;
            case TokenType.KeywordStretch:
                cursor = AlignContent.Stretch;
                return true;
            default:
                cursor = AlignContent.FlexStart;
                return false;
        }
    }
}
