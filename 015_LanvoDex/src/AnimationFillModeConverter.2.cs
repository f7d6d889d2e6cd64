using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#region AnimationFillModeConverter
/// <summary>
/// Converter for CSS3 animation-fill-mode property.
/// </summary>
internal class AnimationFillModeConverter : PropertyValueParser<AnimationFillMode>
{
	#region Parse methods

	/// <summary>
	/// Parses the property from a string.
	/// </summary>
	/// <param name="css">The information to retrieve the property from.</param>
	/// <param name="out_value">The parsed property.</param>
	/// <returns>True if the string could be parsed to a property value; any other string throws.</returns>
	public override bool TryParse(string css, out AnimationFillMode out_value)
	{
		switch (css.ToLower())
		{
			case "none":
				out_value = AnimationFillMode.None;
				return true;

			case "forwards":
				out_value = AnimationFillMode.Forwards;
				return true;

			case "backwards":
				out_value = AnimationFillMode.Backwards;
				return true;

			case "both":
				out_value = AnimationFillMode.Both;
				return true;
		}
		throw new ArgumentException("Invalid 'animation-fill-mode' value: ");
	}

	/// <summary>
	/// Parses a single value by using the TokenReader given for retrieving the token stream.
	/// </summary>
	/// <param name="reader">The token stream to retrieve the value to parse from.</param>
	/// <param name="out_value">The single value parsed from the css reader.</param>
	/// <returns>True if the value could have been parsed, false if not.</returns>
	public override bool TryParse(TokenReader reader, out AnimationFillMode out_value)
	{
		TokenType type = reader.RetrieveNextTokenType();
		switch (type)
		{
			case TokenType.KeywordNone:
				out_value = AnimationFillMode.None;
				return true;

			case TokenType.KeywordForwards:
				out_value = AnimationFillMode.Forwards;
				return true;

			case TokenType.KeywordBackwards:
				out_value = AnimationFillMode.Backwards;
				return true;

			case TokenType.KeywordBoth:
				out_value = AnimationFillMode.Both;
				return true;

		}
		out_value = AnimationFillMode.None;
		return false;
	}

	#endregion

	/// <summary>
	/// Renders the given property value back to a string.
	/// </summary>
	/// <param name="new_value">The new value to represent by a string.</param>
	/// <returns>A string representing the given property value.</returns>
	public override string Format(AnimationFillMode new_value)
	{
		switch (new_value)
		{
			case AnimationFillMode.None:
				return "none";

			case AnimationFillMode.Forwards:
				return "forwards";

			case AnimationFillMode.Backwards:
				return "backwards";

			case AnimationFillMode.Both:
				return "both";

		}
		throw new ArgumentException("Invalid value for AnimationFillMode");
	}
}
#endregion
