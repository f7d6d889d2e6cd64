using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#region AlignItemsConverter
/// <summary>
/// Converter for CSS3 align-items property.
/// </summary>
internal class AlignItemsConverter : PropertyValueParser<AlignItems>
{
	#region Parse methods

	/// <summary>
	/// Parses the property from a string.
	/// </summary>
	/// <param name="css">The information to retrieve the property from.</param>
	/// <param name="out_value">The parsed property.</param>
	/// <returns>True if the string could be parsed to a property value; any other string throws.</returns>
	public override bool TryParse(string css, out AlignItems out_value)
	{
		switch (css.ToLower())
		{
			case "flex-start":
				out_value = AlignItems.FlexStart;
				return true;

			case "flex-end":
				out_value = AlignItems.FlexEnd;
				return true;

			case "center":
				out_value = AlignItems.Center;
				return true;

			case "baseline":
				out_value = AlignItems.Baseline;
				return true;

			case "stretch":
				out_value = AlignItems.Stretch;
				return true;
		}
		throw new ArgumentException("Invalid 'align-items' value: ");
	}

	/// <summary>
	/// Parses a single value by using the TokenReader given for retrieving the token stream.
	/// </summary>
	/// <param name="reader">The token stream to retrieve the value to parse from.</param>
	/// <param name="out_value">The single value parsed from the css reader.</param>
	/// <returns>True if the value could have been parsed, false if not.</returns>
	public override bool TryParse(TokenReader reader, out AlignItems out_value)
	{
		TokenType type = reader.RetrieveNextTokenType();
		switch (type)
		{
			case TokenType.KeywordFlexStart:
				out_value = AlignItems.FlexStart;
				return true;

			case TokenType.KeywordFlexEnd:
				out_value = AlignItems.FlexEnd;
				return true;

			case TokenType.KeywordCenter:
				out_value = AlignItems.Center;
				return true;

			case TokenType.KeywordBaseline:
				out_value = AlignItems.Baseline;
				return true;

			case TokenType.KeywordStretch:
				out_value = AlignItems.Stretch;
				return true;

		}
		out_value = AlignItems.FlexStart;
		return false;
	}

	#endregion

	/// <summary>
	/// Renders the given property value back to a string.
	/// </summary>
	/// <param name="new_value">The new value to represent by a string.</param>
	/// <returns>A string representing the given property value.</returns>
	public override string Format(AlignItems new_value)
	{
		switch (new_value)
		{
			case AlignItems.FlexStart:
				return "flex-start";

			case AlignItems.FlexEnd:
				return "flex-end";

			case AlignItems.Center:
				return "center";

			case AlignItems.Baseline:
				return "baseline";

			case AlignItems.Stretch:
				return "stretch";

		}
		throw new ArgumentException("Invalid value for AlignItems");
	}
}
#endregion
