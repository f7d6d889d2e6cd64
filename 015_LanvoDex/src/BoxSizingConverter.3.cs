using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#region BoxSizingConverter
/// <summary>
/// Converter for CSS3 box-sizing property.
/// </summary>
internal class BoxSizingConverter : PropertyValueParser<BoxSizing>
{
	#region Parse methods

	/// <summary>
	/// Parses the property from a string.
	/// </summary>
	/// <param name="css">The information to retrieve the property from.</param>
	/// <param name="out_value">The parsed property.</param>
	/// <returns>True if the string could be parsed to a property value; any other string throws.</returns>
	public override bool TryParse(string css, out BoxSizing out_value)
	{
		switch (css.ToLower())
		{
			case "content-box":
				out_value = BoxSizing.ContentBox;
				return true;

			case "padding-box":
				out_value = BoxSizing.PaddingBox;
				return true;

			case "border-box":
				out_value = BoxSizing.BorderBox;
				return true;
		}
		throw new ArgumentException("Invalid 'box-sizing' value: ");
	}

	/// <summary>
	/// Parses a single value by using the TokenReader given for retrieving the token stream.
	/// </summary>
	/// <param name="reader">The token stream to retrieve the value to parse from.</param>
	/// <param name="out_value">The single value parsed from the css reader.</param>
	/// <returns>True if the value could have been parsed, false if not.</returns>
	public override bool TryParse(TokenReader reader, out BoxSizing out_value)
	{
		TokenType type = reader.RetrieveNextTokenType();
		switch (type)
		{
			case TokenType.KeywordContentBox:
				out_value = BoxSizing.ContentBox;
				return true;

			case TokenType.KeywordPaddingBox:
				out_value = BoxSizing.PaddingBox;
				return true;

			case TokenType.KeywordBorderBox:
				out_value = BoxSizing.BorderBox;
				return true;

		}
		out_value = BoxSizing.ContentBox;
		return false;
	}

	#endregion

	/// <summary>
	/// Renders the given property value back to a string.
	/// </summary>
	/// <param name="new_value">The new value to represent by a string.</param>
	/// <returns>A string representing the given property value.</returns>
	public override string Format(BoxSizing new_value)
	{
		switch (new_value)
		{
			case BoxSizing.ContentBox:
				return "content-box";

			case BoxSizing.PaddingBox:
				return "padding-box";

			case BoxSizing.BorderBox:
				return "border-box";

		}
		throw new ArgumentException("Invalid value for BoxSizing");
	}
}
#endregion
