/*
 * Converts the DropInitialAfterAdjust enum to and from its CSS keyword forms. One TryParse reads
 * the current token type from a CssTokenReader, and the other matches a keyword string regardless
 * of letter case. Format writes a value back as the same lowercase keyword the string overload
 * accepts, so each of the eight values survives a round trip.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class DropInitialAfterAdjustConverter : PropertyParser<DropInitialAfterAdjust>
{
    /// <summary>
    /// The result comes from a single switch on the reader's current token type, with one enum
    /// value for each of the eight keyword tokens.
    /// </summary>
    public override bool TryParse(CssTokenReader current, out DropInitialAfterAdjust result)
    {
        switch (current.GetTokenType())
        {
            case TokenType.KeywordAfterEdge:
                result = DropInitialAfterAdjust.AfterEdge;
                return true;

            case TokenType.KeywordAlphabetic:
                result = DropInitialAfterAdjust.Alphabetic;
                return true;

            case TokenType.KeywordCentral:
                result = DropInitialAfterAdjust.Central;
                return true;

            case TokenType.KeywordHanging:
                result = DropInitialAfterAdjust.Hanging;
                return true;

            case TokenType.KeywordIdeographic:
                result = DropInitialAfterAdjust.Ideographic;
                return true;

            case TokenType.KeywordMathematical:
                result = DropInitialAfterAdjust.Mathematical;
                return true;

            case TokenType.KeywordMiddle:
                result = DropInitialAfterAdjust.Middle;
                return true;

            case TokenType.KeywordTextAfterEdge:
                result = DropInitialAfterAdjust.TextAfterEdge;
                return true;

            // Unmatched tokens report false, but result is still set to Central because out
            // parameters must be assigned. Callers must check the return value rather than trust
            // the result.
            default:
                result = DropInitialAfterAdjust.Central;
                return false;
        }
    }

    /// <summary>
    /// Matching ignores letter case: "Text-After-Edge" lowers to "text-after-edge" and yields
    /// TextAfterEdge. Unlike the token overload, an unknown keyword is not reported through false.
    /// </summary>
    public override bool TryParse(string value, out DropInitialAfterAdjust result)
    {
        switch (value.ToLower())
        {
            case "central":
                result = DropInitialAfterAdjust.Central;
                return true;

            case "middle":
                result = DropInitialAfterAdjust.Middle;
                return true;

            case "after-edge":
                result = DropInitialAfterAdjust.AfterEdge;
                return true;

            case "text-after-edge":
                result = DropInitialAfterAdjust.TextAfterEdge;
                return true;

            case "ideographic":
                result = DropInitialAfterAdjust.Ideographic;
                return true;

            case "alphabetic":
                result = DropInitialAfterAdjust.Alphabetic;
                return true;

            case "hanging":
                result = DropInitialAfterAdjust.Hanging;
                return true;

            case "mathematical":
                result = DropInitialAfterAdjust.Mathematical;
                return true;
        }

        // Any string outside the eight keywords ends here, so this overload either returns true or
        // throws.
        throw new ArgumentException(value);
    }

    /// <summary>
    /// This is the inverse of the string overload, so each keyword it returns parses back to the
    /// same value.
    /// </summary>
    public override string Format(DropInitialAfterAdjust value)
    {
        switch (value)
        {
            case DropInitialAfterAdjust.Central:
                return "central";

            case DropInitialAfterAdjust.Middle:
                return "middle";

            case DropInitialAfterAdjust.AfterEdge:
                return "after-edge";

            case DropInitialAfterAdjust.TextAfterEdge:
                return "text-after-edge";

            case DropInitialAfterAdjust.Ideographic:
                return "ideographic";

            case DropInitialAfterAdjust.Alphabetic:
                return "alphabetic";

            case DropInitialAfterAdjust.Hanging:
                return "hanging";

            case DropInitialAfterAdjust.Mathematical:
                return "mathematical";
        }

        // Only enum values outside the eight named cases reach this point, such as an integer cast
        // to the enum type.
        throw new ArgumentException("񯚄");
    }
}
