/*
 * Converts the Azimuth enum to and from its CSS keyword form, starting from either a parser token
 * or a raw string. The token overload maps each keyword token type directly to an enum member. The
 * string overload lowercases the input and looks it up in a text-to-index table cached in
 * CharacterMaps.AzimuthValues, then turns the index back into a member. That table is built on
 * first use from ToText, so both directions share one spelling per member, and adding a member
 * means updating all three methods together.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter for the eleven named Azimuth members, plugged into the generic enum declaration
/// processing through its three overrides.
/// </summary>
internal class AzimuthConverter : EnumDeclarationProcessorBase<Azimuth>
{
    /// <summary>
    /// Reads only the current token's type; eleven keyword token types are recognized, one per
    /// Azimuth member.
    /// </summary>
    public override bool TryParse(TokenReader token, out Azimuth result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordLeft:
                result = Azimuth.Left;
                return true;
            case TokenType.KeywordCenter:
                result = Azimuth.Center;
                return true;
            case TokenType.KeywordRight:
                result = Azimuth.Right;
                return true;
            case TokenType.KeywordLeftSide:
                result = Azimuth.LeftSide;
                return true;
            case TokenType.KeywordFarLeft:
                result = Azimuth.FarLeft;
                return true;
            case TokenType.KeywordCenterLeft:
                result = Azimuth.CenterLeft;
                return true;
            case TokenType.KeywordCenterRight:
                result = Azimuth.CenterRight;
                return true;
            case TokenType.KeywordFarRight:
                result = Azimuth.FarRight;
                return true;
            case TokenType.KeywordRightSide:
                result = Azimuth.RightSide;
                return true;
            case TokenType.KeywordLeftwards:
                result = Azimuth.Leftwards;
                return true;
            case TokenType.KeywordRightwards:
                result = Azimuth.Rightwards;
                return true;
            // Any other token type returns false and sets result to LeftSide only to satisfy the
            // out parameter, so callers must check the return value before using result.
            default:
                result = Azimuth.LeftSide;
                return false;
        }
    }

    /// <summary>
    /// Unlike the token overload, an unrecognized string does not return false but falls through to
    /// the ArgumentException at the end; a null value fails at the ToLower call.
    /// </summary>
    public override bool TryParse(string value, out Azimuth result)
    {
        // Lowercasing makes matching case-insensitive, since the dictionary keys are the
        // all-lowercase texts from ToText; for example "Center-Left" becomes "center-left".
        string key = value.ToLower();
        // The table is built on the first string parse and stored in CharacterMaps, so later calls
        // reuse it instead of rebuilding it.
        if (CharacterMaps.AzimuthValues == null)
        {
            // Indices 0 to 10 must agree with the switch cases below; keys come from ToText, so a
            // duplicate spelling there would make Add throw.
            Dictionary<string, int> values = new Dictionary<string, int>(11);
            values.Add(ToText(Azimuth.LeftSide), 0);
            values.Add(ToText(Azimuth.FarLeft), 1);
            values.Add(ToText(Azimuth.Left), 2);
            values.Add(ToText(Azimuth.CenterLeft), 3);
            values.Add(ToText(Azimuth.Center), 4);
            values.Add(ToText(Azimuth.CenterRight), 5);
            values.Add(ToText(Azimuth.Right), 6);
            values.Add(ToText(Azimuth.FarRight), 7);
            values.Add(ToText(Azimuth.RightSide), 8);
            values.Add(ToText(Azimuth.Leftwards), 9);
            values.Add(ToText(Azimuth.Rightwards), 10);
            CharacterMaps.AzimuthValues = values;
        }

        if (CharacterMaps.AzimuthValues.TryGetValue(key, out int index))
        {
            // Translates the looked-up index back to a member, e.g. "center-left" gives 3 and
            // therefore CenterLeft; the default case cannot be reached with the eleven entries
            // above and ends at the throw.
            switch (index)
            {
                case 0:
                    result = Azimuth.LeftSide;
                    return true;
                case 1:
                    result = Azimuth.FarLeft;
                    return true;
                case 2:
                    result = Azimuth.Left;
                    return true;
                case 3:
                    result = Azimuth.CenterLeft;
                    return true;
                case 4:
                    result = Azimuth.Center;
                    return true;
                case 5:
                    result = Azimuth.CenterRight;
                    return true;
                case 6:
                    result = Azimuth.Right;
                    return true;
                case 7:
                    result = Azimuth.FarRight;
                    return true;
                case 8:
                    result = Azimuth.RightSide;
                    return true;
                case 9:
                    result = Azimuth.Leftwards;
                    return true;
                case 10:
                    result = Azimuth.Rightwards;
                    return true;
                default:
                    break;
            }
        }

        throw new ArgumentException("Unexpected string value!");
    }
    /// <summary>
    /// Produces the lowercase, hyphenated keyword for each named member and is the source of every
    /// key in the lookup table; any other numeric value of the enum throws ArgumentException.
    /// </summary>
    public override string ToText(Azimuth value)
    {
        switch (value)
        {
            case Azimuth.LeftSide:
                return "left-side";
            case Azimuth.Left:
                return "left";
            case Azimuth.CenterLeft:
                return "center-left";
            case Azimuth.Center:
                return "center";
            case Azimuth.CenterRight:
                return "center-right";
            case Azimuth.Right:
                return "right";
            case Azimuth.RightSide:
                return "right-side";
            case Azimuth.FarLeft:
                return "far-left";
            case Azimuth.FarRight:
                return "far-right";
            case Azimuth.Leftwards:
                return "leftwards";
            case Azimuth.Rightwards:
                return "rightwards";
            default:
                throw new ArgumentException("Unexpected enum value!");
        }
    }
}
