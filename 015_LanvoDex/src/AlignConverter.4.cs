/*
 * Converts between the Align enum and its CSS keyword text in both directions. Format writes a
 * keyword, TryParseToken maps a keyword token the lexer has already produced, and TryParse maps
 * raw text. The five members Center, Left, Right, Top and Bottom round-trip through Format and
 * through either parse method.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// <see cref="https://developer.mozilla.org/en-US/docs/Web/CSS/text-align"/>
/// <see cref="https://developer.mozilla.org/en-US/docs/Web/CSS/vertical-align"/>
/// </summary>
internal class AlignConverter : CssValueConverter<Align>
{
    public override String Format(Align data)
    {
		switch (data)
		{
			case Align.Center:
				return "center";

			case Align.Left:
				return "left";

			case Align.Right:
				return "right";

			case Align.Top:
				return "top";

			case Align.Bottom:
				return "bottom";
		}

		// Reached only for an Align value outside the five handled members, such as a cast
		// integer, so Format never returns null.
		throw new ArgumentException("align");
    }

    public override Boolean TryParseToken(CssToken value, out Align val)
	{
		switch (value.GetTokenType())
		{
			// Any other token type fails and leaves Top only as a placeholder, so callers must
			// check the return value rather than the output.
			default:
				val = Align.Top;
				return false;

			case TokenType.KeywordLeft:
				val = Align.Left;
				return true;

			case TokenType.KeywordCenter:
				val = Align.Center;
				return true;

			case TokenType.KeywordRight:
				val = Align.Right;
				return true;

			case TokenType.KeywordTop:
				val = Align.Top;
				return true;

			case TokenType.KeywordBottom:
				val = Align.Bottom;
				return true;
		}
	}

    public override bool TryParse(string value, out Align val)
    {
        // Matching ignores case: "Center" lowers to "center" and yields Align.Center; a null
        // string throws from ToLower.
        switch (value.ToLower())
        {
            default:
                // Unrecognized text throws instead of returning false, so this method only ever
                // returns true.
                throw new ArgumentException("value");
            case "center":
                val = Align.Center;
                return true;
            case "left":
                val = Align.Left;
                return true;
            case "bottom":
                val = Align.Bottom;
                return true;
            case "right":
                val = Align.Right;
                return true;
            case "top":
                val = Align.Top;
                return true;
        }
    }
}
