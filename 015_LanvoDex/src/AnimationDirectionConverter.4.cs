/*
 * Maps AnimationDirection values to and from their CSS keywords. Format emits the keyword,
 * including the hyphenated "alternate-reverse"; TryParseToken reads a keyword token the lexer has
 * produced; TryParse reads raw text in any case. The four values Normal, Reverse, Alternate and
 * AlternateReverse round-trip through Format and both parsers.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// <see cref="https://developer.mozilla.org/en-US/docs/Web/CSS/animation-direction"/>.
/// </summary>
internal class AnimationDirectionConverter : CssValueConverter<AnimationDirection>
{
    public override String Format(AnimationDirection value)
    {
        switch (value)
        {
            case AnimationDirection.Normal:
                return "normal";
            case AnimationDirection.Reverse:
                return "reverse";
            case AnimationDirection.Alternate:
                return "alternate";
            case AnimationDirection.AlternateReverse:
                return "alternate-reverse";
        }
        // Only values outside the four named members reach here.
        throw new ArgumentException("value");
    }

    public override Boolean TryParseToken(CssToken value, out AnimationDirection val)
	{
		switch (value.GetTokenType())
		{
			// Unmatched tokens report false with Normal as the out value, which callers should
			// ignore.
			default:
				val = AnimationDirection.Normal;
				return false;

			case TokenType.KeywordReverse:
				val = AnimationDirection.Reverse;
				return true;

			case TokenType.KeywordNormal:
				val = AnimationDirection.Normal;
				return true;

			case TokenType.KeywordAlternate:
				val = AnimationDirection.Alternate;
				return true;

			// The infinite keyword gets its own case but still fails, with the same
			// false-and-Normal result as any unmatched token.
			case TokenType.KeywordInfinite:
				val = AnimationDirection.Normal;
				return false;

			case TokenType.KeywordAlternateReverse:
				val = AnimationDirection.AlternateReverse;
				return true;
		}
	}

    public override bool TryParse(string value, out AnimationDirection val)
    {
        switch (value.ToLower())
        {
            case "reverse":
                val = AnimationDirection.Reverse;
                return true;

            case "normal":
                val = AnimationDirection.Normal;
                return true;

            case "alternate":
                val = AnimationDirection.Alternate;
                return true;

            // The hyphen must match exactly after lowering, so "Alternate-Reverse" succeeds but
            // "alternate_reverse" throws.
            case "alternate-reverse":
                val = AnimationDirection.AlternateReverse;
                return true;
        }

        // Reached for any text not matched above; val is never assigned on this path, which
        // compiles because the method leaves by throwing.
        throw new ArgumentException("value");
    }
}
