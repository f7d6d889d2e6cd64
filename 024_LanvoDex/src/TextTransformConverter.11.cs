/*
 * Converts text-transform keywords to and from TextTransform values. Token types and lowercased
 * strings both map to five members, and UnParse writes each member back as its keyword.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter for TextTransform values.
/// </summary>
internal class TextTransformConverter : KeywordConverter<TextTransform>
{
	public override bool TryParse(ComponentValue token, out TextTransform result)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordNone:
				result = TextTransform.None;
				return true;
			case TokenType.KeywordLowercase:
				result = TextTransform.Lowercase;
				return true;
			case TokenType.KeywordUppercase:
				result = TextTransform.Uppercase;
				return true;
			case TokenType.KeywordCapitalize:
				result = TextTransform.Capitalize;
				return true;
			case TokenType.KeywordFullWidth:
				result = TextTransform.FullWidth;
				return true;
			default:
				// On no match the method returns false and sets Capitalize as the result, so
				// callers must check the return value.
				result = TextTransform.Capitalize;
				return false;
		}
	}

	/// <summary>
	/// The keywords written here match those the string overload reads, so each value round-trips,
	/// including the hyphenated "full-width".
	/// </summary>
	public override string UnParse(TextTransform value)
	{
		switch (value)
		{
			case TextTransform.None:
				return "none";
			case TextTransform.Capitalize:
				return "capitalize";
			case TextTransform.Uppercase:
				return "uppercase";
			case TextTransform.Lowercase:
				return "lowercase";
			case TextTransform.FullWidth:
				return "full-width";
		}
		// Thrown only for a value that is none of the five members.
		throw new ArgumentException("Invalid text transform value.");
	}


	public override bool TryParse(string value, out TextTransform result)
	{
		var lower = default(string);
		// Comparison ignores case because the string is lowercased first, so "Full-Width" yields
		// FullWidth. Any other string throws instead of returning false.
		if ((lower = value.ToLower()) != null)
		{
			if (lower == "none")
			{
				result = TextTransform.None;
				return true;
			}
			else if (lower == "lowercase")
			{
				result = TextTransform.Lowercase;
				return true;
			}
			else if (lower == "uppercase")
			{
				result = TextTransform.Uppercase;
				return true;
			}
			else if (lower == "capitalize")
			{
				result = TextTransform.Capitalize;
				return true;
			}
			else if (lower == "full-width")
			{
				result = TextTransform.FullWidth;
				return true;
			}
		}
		throw new ArgumentException("Invalid text transform value.");
	}
}
