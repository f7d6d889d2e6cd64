/*
 * Converts print mark settings (Crop, Cross and None) between the model enum and CSS keywords.
 * Format writes the lowercase keyword. The string overload of TryParse lowers its input before
 * matching, and the token overload reads only the token's Kind.
 */
using System;

/// <summary>
/// Implements keyword and keywords conversion for marks.
/// </summary>
internal class MarksParser : ValueParser2<LanvoDex.General.Paper.Css.Model.Marks>
{
    public override string Format(LanvoDex.General.Paper.Css.Model.Marks marks)
    {
        switch (marks)
        {
            case LanvoDex.General.Paper.Css.Model.Marks.Crop:
                return "crop";

            case LanvoDex.General.Paper.Css.Model.Marks.Cross:
                return "cross";

            case LanvoDex.General.Paper.Css.Model.Marks.None:
                return "none";

            default:
                // Values without a case, such as a cast integer, throw with "marks" as the
                // message.
                throw new ArgumentException("marks");
        }
    }

    public override bool TryParse(string keyword, out LanvoDex.General.Paper.Css.Model.Marks marks)
    {
        // Matching is case-insensitive by lowering, so "CROP" yields Crop. Unmatched text throws
        // at the default instead of returning false.
        switch (keyword.ToLower())
        {
            case "crop":
                marks = LanvoDex.General.Paper.Css.Model.Marks.Crop;
                return true;

            case "cross":
                marks = LanvoDex.General.Paper.Css.Model.Marks.Cross;
                return true;

            case "none":
                marks = LanvoDex.General.Paper.Css.Model.Marks.None;
                return true;

            default:
                throw new ArgumentException("keyword");
        }
    }

    public override bool TryParse(Token token, out LanvoDex.General.Paper.Css.Model.Marks value)
    {
        switch (token.Kind)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                value = LanvoDex.General.Paper.Css.Model.Marks.None;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCrop:
                value = LanvoDex.General.Paper.Css.Model.Marks.Crop;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCross:
                value = LanvoDex.General.Paper.Css.Model.Marks.Cross;
                return true;

            // Unmatched kinds return false. Storing Crop meets the language's rule that an out
            // parameter is assigned on every path.
            default:
                value = LanvoDex.General.Paper.Css.Model.Marks.Crop;
                return false;
        }
    }
}
