/*
 * Converts TextTransform values to and from the keywords capitalize, uppercase, lowercase, none
 * and full-width. The value can be read from a token's type or from text, which is lowercased
 * before matching. Serialize and both TryParse methods use the same hyphenated spelling for
 * full-width.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextTransformValueParser : ValueParser2<TextTransform> {
	public override String Serialize(TextTransform value) {
		switch (value) {
			case TextTransform.Capitalize:
				return "capitalize";
			case TextTransform.Uppercase:
				return "uppercase";
			case TextTransform.Lowercase:
				return "lowercase";
			case TextTransform.None:
				return "none";
			case TextTransform.FullWidth:
				return "full-width";
			default:
				// Any enum value outside the five listed throws rather than producing text.
				throw new ArgumentException("capitalize|uppercase|lowercase|none|full-width");
		}
	}

	public override Boolean TryParse(String text, out TextTransform result) {
		switch (text.ToLower()) {
			case "capitalize":
				result = TextTransform.Capitalize;
				break;
			case "uppercase":
				result = TextTransform.Uppercase;
				break;
			case "lowercase":
				result = TextTransform.Lowercase;
				break;
			case "none":
				result = TextTransform.None;
				break;
			case "full-width":
				result = TextTransform.FullWidth;
				break;
			default:
				// Unknown text throws instead of returning false, so this overload returns true
				// whenever it returns.
				throw new ArgumentException("capitalize|uppercase|lowercase|none|full-width");
		}
		return true;
	}

	public override Boolean TryParse(ComponentValue2 token, out TextTransform result) {
		switch (token.GetTokenType()) {
			case TokenType.KeywordNone:
				result = TextTransform.None;
				break;
			case TokenType.KeywordCapitalize:
				result = TextTransform.Capitalize;
				break;
			case TokenType.KeywordUppercase:
				result = TextTransform.Uppercase;
				break;
			case TokenType.KeywordLowercase:
				result = TextTransform.Lowercase;
				break;
			case TokenType.KeywordFullWidth:
				result = TextTransform.FullWidth;
				break;
			default:
				// An unrecognised token type returns false, with Capitalize as the placeholder
				// result.
				result = TextTransform.Capitalize;
				return false;
		}
		return true;
	}
}
