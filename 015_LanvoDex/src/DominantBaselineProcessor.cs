/*
 * Converts the DominantBaseline enum between parser tokens, raw strings and keyword text for CSS
 * declarations. Token input is mapped directly from the token type, and unknown tokens are
 * reported by returning false. String input is lowercased and resolved through a dictionary cached
 * in CharacterMaps.DominantBaselineValues, which the first string parse fills from ToText so
 * keyword spellings live in one place. An unknown string throws instead of returning false. The
 * dictionary indices and the switch that decodes them must stay in step when members are added.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter for the twelve named DominantBaseline members.
/// </summary>
internal class DominantBaselineProcessor : EnumDeclarationProcessorBase<DominantBaseline>
{
    /// <summary>
    /// Decides from the current token's type alone; each of the twelve keyword token types
    /// corresponds to exactly one member.
    /// </summary>
    public override bool TryParse(TokenReader token, out DominantBaseline result)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordAlphabetic:
                result = DominantBaseline.Alphabetic;
                return true;
            case TokenType.KeywordAuto:
                result = DominantBaseline.Auto;
                return true;
            case TokenType.KeywordCentral:
                result = DominantBaseline.Central;
                return true;
            case TokenType.KeywordHanging:
                result = DominantBaseline.Hanging;
                return true;
            case TokenType.KeywordIdeographic:
                result = DominantBaseline.Ideographic;
                return true;
            case TokenType.KeywordMathematical:
                result = DominantBaseline.Mathematical;
                return true;
            case TokenType.KeywordMiddle:
                result = DominantBaseline.Middle;
                return true;
            case TokenType.KeywordNoChange:
                result = DominantBaseline.NoChange;
                return true;
            case TokenType.KeywordResetSize:
                result = DominantBaseline.ResetSize;
                return true;
            case TokenType.KeywordTextAfterEdge:
                result = DominantBaseline.TextAfterEdge;
                return true;
            case TokenType.KeywordTextBeforeEdge:
                result = DominantBaseline.TextBeforeEdge;
                return true;
            case TokenType.KeywordUseScript:
                result = DominantBaseline.UseScript;
                return true;
            // For an unrecognized token the method returns false, and result holds Auto only
            // because an out parameter must be assigned.
            default:
                result = DominantBaseline.Auto;
                return false;
        }
    }

    /// <summary>
    /// Resolves a keyword string to a member; it returns true on every path that completes, since a
    /// missing key throws ArgumentException and a null value fails at ToLower.
    /// </summary>
    public override bool TryParse(string value, out DominantBaseline result)
    {
        // Keys in the cached table are the lowercase ToText spellings, so lowercasing lets
        // mixed-case input such as "Text-Before-Edge" match "text-before-edge".
        string key = value.ToLower();
        // Lazily creates the shared table on first use; afterwards every string parse looks up the
        // same stored dictionary.
        if (CharacterMaps.DominantBaselineValues == null)
        {
            // Each spelling is paired with an index from 0 to 11 that the switch below decodes, so
            // reordering these Add calls without changing the cases would return the wrong member.
            Dictionary<string, int> values = new Dictionary<string, int>(12);
            values.Add(ToText(DominantBaseline.Auto), 0);
            values.Add(ToText(DominantBaseline.UseScript), 1);
            values.Add(ToText(DominantBaseline.NoChange), 2);
            values.Add(ToText(DominantBaseline.ResetSize), 3);
            values.Add(ToText(DominantBaseline.Alphabetic), 4);
            values.Add(ToText(DominantBaseline.Hanging), 5);
            values.Add(ToText(DominantBaseline.Ideographic), 6);
            values.Add(ToText(DominantBaseline.Mathematical), 7);
            values.Add(ToText(DominantBaseline.Central), 8);
            values.Add(ToText(DominantBaseline.Middle), 9);
            values.Add(ToText(DominantBaseline.TextAfterEdge), 10);
            values.Add(ToText(DominantBaseline.TextBeforeEdge), 11);
            CharacterMaps.DominantBaselineValues = values;
        }

        int index;
        // A key absent from the table skips the switch entirely and reaches the throw.
        if (CharacterMaps.DominantBaselineValues.TryGetValue(key, out index))
        {
            // Maps the index back to a member, e.g. "use-script" finds index 1 and returns
            // UseScript; the default case matches none of the twelve stored indices and leads to
            // the throw.
            switch (index)
            {
                case 0:
                    result = DominantBaseline.Auto;
                    return true;
                case 1:
                    result = DominantBaseline.UseScript;
                    return true;
                case 2:
                    result = DominantBaseline.NoChange;
                    return true;
                case 3:
                    result = DominantBaseline.ResetSize;
                    return true;
                case 4:
                    result = DominantBaseline.Alphabetic;
                    return true;
                case 5:
                    result = DominantBaseline.Hanging;
                    return true;
                case 6:
                    result = DominantBaseline.Ideographic;
                    return true;
                case 7:
                    result = DominantBaseline.Mathematical;
                    return true;
                case 8:
                    result = DominantBaseline.Central;
                    return true;
                case 9:
                    result = DominantBaseline.Middle;
                    return true;
                case 10:
                    result = DominantBaseline.TextAfterEdge;
                    return true;
                case 11:
                    result = DominantBaseline.TextBeforeEdge;
                    return true;
                default:
                    break;
            }
        }

        // Reached for any lowercased string that is not one of the twelve keyword spellings,
        // including an empty string.
        throw new ArgumentException("Unexpected string value!");
    }

    /// <summary>
    /// Supplies the keyword text used both for output and as the dictionary keys above, so changing
    /// a spelling here changes which strings TryParse accepts once the table is rebuilt.
    /// </summary>
    public override string ToText(DominantBaseline value)
    {
        switch (value)
        {
            case DominantBaseline.Alphabetic:
                return "alphabetic";
            case DominantBaseline.Auto:
                return "auto";
            case DominantBaseline.Central:
                return "central";
            case DominantBaseline.Hanging:
                return "hanging";
            case DominantBaseline.Ideographic:
                return "ideographic";
            case DominantBaseline.Mathematical:
                return "mathematical";
            case DominantBaseline.Middle:
                return "middle";
            case DominantBaseline.NoChange:
                return "no-change";
            case DominantBaseline.ResetSize:
                return "reset-size";
            case DominantBaseline.TextAfterEdge:
                return "text-after-edge";
            case DominantBaseline.TextBeforeEdge:
                return "text-before-edge";
            case DominantBaseline.UseScript:
                return "use-script";
            // Values outside the twelve named members have no keyword and throw ArgumentException.
            default:
                throw new ArgumentException("Unexpected enum value!");
        }
    }
}
