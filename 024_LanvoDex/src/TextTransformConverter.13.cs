using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This converter takes TextTransform text and feeds back a TextTransform 
/// instance.
/// </summary>
internal class TextTransformConverter : ConverterBase<TextTransform>
{
	/// <summary>
	/// Converts the specified value to its string representation.
	/// </summary>
	/// <param name="value">The TextTransform.</param>
	/// <returns>
	/// The string representation.
	/// </returns>
	public override string Convert(TextTransform value)
	{
		// The names come back capitalized except "full-width", which is lowercase. They differ
		// from the lowercase keywords that TryParse accepts.
		switch(value)
		{
			case TextTransform.Capitalize:
				return "Capitalize";
			case TextTransform.Uppercase:
				return "Uppercase";
			case TextTransform.Lowercase:
				return "Lowercase";
			case TextTransform.None:
				return "None";
            case TextTransform.FullWidth:
                return "full-width";
			default:
				throw new ArgumentException("value");
		}
	}

	/// <summary>
	/// Tries to parse the specified value.
	/// </summary>
	/// <param name="value">The TextTransform.</param>
	/// <param name="result">The result.</param>
	/// <returns>
	/// True on success; an unknown value throws an <see cref="ArgumentException"/>.
	/// </returns>
	public override bool TryParse(string value, out TextTransform result)
	{
		// Matching ignores case, but an unknown string throws instead of returning false. A null
		// value throws on ToLower.
		switch (value.ToLower())
		{
			case "capitalize":
				result = TextTransform.Capitalize;
				return true;
			case "lowercase":
				result = TextTransform.Lowercase;
				return true;
			case "none":
				result = TextTransform.None;
				return true;
			case "uppercase":
				result = TextTransform.Uppercase;
				return true;
            case "full-width":
                result = TextTransform.FullWidth;
                return true;
			default:
				throw new ArgumentException("value");
		}
	}

	/// <summary>
	/// Tries to convert the specified token.
	/// </summary>
	/// <param name="token">The TextTransform token.</param>
	/// <param name="result">The result.</param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool TryParse(CssToken token, out TextTransform result)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordFullWidth:
				result = TextTransform.FullWidth;
				return true;
			case TokenType.KeywordCapitalize:
				result = TextTransform.Capitalize;
				return true;
			case TokenType.KeywordUppercase:
				result = TextTransform.Uppercase;
				return true;
			case TokenType.KeywordLowercase:
				result = TextTransform.Lowercase;
				return true;
			case TokenType.KeywordNone:
				result = TextTransform.None;
				return true;
		}
		// When false is returned, result is a placeholder; callers must check the return value.
		result = TextTransform.Capitalize;
		return false;
	}
}
