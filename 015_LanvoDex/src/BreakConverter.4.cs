/*
 * Converts the Break enum used for page, column or region break properties to and from CSS
 * keywords. Format turns each of the nine members into its keyword, TryParse maps lowered raw text
 * back, and TryParseToken maps a keyword token the lexer has produced. All three switches cover
 * the same nine keywords, so a member added to Break needs a case in each of them to round-trip.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// <see cref="https://developer.mozilla.org/en-US/docs/Web/CSS/break-after"/>
/// Describes how the page, column or region breaks should be inserted after or before a principal box.
/// </summary>
internal class BreakConverter : CssValueConverter<Break>
{
    public override String Format(Break data)
    {
        switch (data)
        {
            case Break.Auto:
                return "auto";
            case Break.Always:
                return "always";
            case Break.Avoid:
                return "avoid";
            case Break.Left:
                return "left";
            case Break.Right:
                return "right";
            case Break.Page:
                return "page";
            case Break.Column:
                return "column";
            case Break.AvoidPage:
                return "avoid-page";
            case Break.AvoidColumn:
                return "avoid-column";
        }

        // Only reachable for a value outside the nine named members.
        throw new ArgumentException("break");
    }

    public override Boolean TryParse(String value, out Break val)
    {
        // Lowering first makes matching ignore case: "Avoid-Page" becomes "avoid-page" and yields
        // AvoidPage, while a null value throws here.
        var keyword = value.ToLower();

        switch (keyword)
        {
            // Unknown text throws instead of returning false, so callers must handle the
            // exception; this method never returns false.
            default:
                throw new ArgumentException("sprᯯ");

            case "auto":
                val = Break.Auto;
                return true;

            case "always":
                val = Break.Always;
                return true;

            case "avoid":
                val = Break.Avoid;
                return true;

            case "left":
                val = Break.Left;
                return true;

            case "right":
                val = Break.Right;
                return true;

            case "page":
                val = Break.Page;
                return true;

            case "column":
                val = Break.Column;
                return true;

            // Compound keywords are matched as whole strings, so "avoid-page" yields AvoidPage and
            // never just Avoid.
            case "avoid-page":
                val = Break.AvoidPage;
                return true;

            case "avoid-column":
                val = Break.AvoidColumn;
                return true;
        }
    }

	public override Boolean TryParseToken(CssToken value, out Break val)
	{
		switch (value.GetTokenType())
		{
			// Unmatched token types return false with Auto only as a placeholder, leaving the
			// rejection to the caller.
			default:
				val = Break.Auto;
				return false;

			case TokenType.KeywordAuto:
				val = Break.Auto;
				return true;

			case TokenType.KeywordAlways:
				val = Break.Always;
				return true;

			case TokenType.KeywordAvoid:
				val = Break.Avoid;
				return true;

			// The left and right token types are also accepted by AlignConverter, so the same
			// keyword token parses under either converter.
			case TokenType.KeywordLeft:
				val = Break.Left;
				return true;

			case TokenType.KeywordRight:
				val = Break.Right;
				return true;

			case TokenType.KeywordPage:
				val = Break.Page;
				return true;

			case TokenType.KeywordColumn:
				val = Break.Column;
				return true;

			case TokenType.KeywordAvoidPage:
				val = Break.AvoidPage;
				return true;

			case TokenType.KeywordAvoidColumn:
				val = Break.AvoidColumn;
				return true;
		}
	}
}
