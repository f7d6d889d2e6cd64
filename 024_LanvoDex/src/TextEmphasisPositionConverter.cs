/*
 * Maps the four TextEmphasisPosition values to and from the keywords "above", "below", "right" and
 * "left". ToText and TryParse use the same spellings, so a string written by ToText parses back to
 * the same member. ReadToken does not compare text: it tests the token type that the TokenReader
 * reports, so it depends on the tokenizer having already classified the keyword.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class TextEmphasisPositionConverter : EnumConverter<TextEmphasisPosition>
{
    public override String ToText(TextEmphasisPosition member)
    {
        switch (member)
        {
            case TextEmphasisPosition.Above:
                return "above";

            case TextEmphasisPosition.Below:
                return "below";

            case TextEmphasisPosition.Right:
                return "right";

            case TextEmphasisPosition.Left:
                return "left";

            default:
                throw new ArgumentException("member");
        }
    }

    public override Boolean TryParse(String stringToParse, out TextEmphasisPosition value)
    {
        // Lowercasing makes the match case-insensitive, so "Left" yields Left. A null string
        // throws before the switch runs, and any unknown word throws ArgumentException, so this
        // method returns true whenever it returns at all.
        switch (stringToParse.ToLower())
        {
            case "above":
                value = TextEmphasisPosition.Above;
                return true;

            case "below":
                value = TextEmphasisPosition.Below;
                return true;

            case "right":
                value = TextEmphasisPosition.Right;
                return true;

            case "left":
                value = TextEmphasisPosition.Left;
                return true;

            default:
                throw new ArgumentException("stringToParse");
        }
    }

    public override Boolean ReadToken(TokenReader tokenToParse, out TextEmphasisPosition value)
    {
        switch (tokenToParse.GetTokenType())
        {
            case TokenType.KeywordAbove:
                value = TextEmphasisPosition.Above;
                return true;

            case TokenType.KeywordBelow:
                value = TextEmphasisPosition.Below;
                return true;

            case TokenType.KeywordRight:
                value = TextEmphasisPosition.Right;
                return true;

            case TokenType.KeywordLeft:
                value = TextEmphasisPosition.Left;
                return true;

            default:
                // value must be assigned even when no keyword matches, and only the false result
                // tells the caller that the match failed.
                value = TextEmphasisPosition.Above;
                return false;
        }
    }
}
