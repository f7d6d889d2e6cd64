/*
 * Holds a TextIndent declaration as a NumberProperty. Parsing validates the declaration and then
 * requires its first value to parse as a CSS length, keeping both the token and the parsed length.
 * The default is NumberProperty.CreateZero, and CreateInstance returns an empty instance from the
 * private constructor.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextIndentProperty : CssPropertyValue<NumberProperty>
{
	internal TextIndentProperty(Token token, System.Collections.Generic.IList<Token> values) : base(PropertyType.TextIndent, token, values)
	{
	}

	internal TextIndentProperty(NumberProperty value) : base(PropertyType.TextIndent, value)
	{
	}

	private TextIndentProperty()
	{
	}

	/// <summary>
	/// A length.
	/// </summary>
	internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> values)
	{
		DeclarationValues declaration = new DeclarationValues(Reader(), values);
		// Validate runs before FirstValue is read, and only that first value is parsed here.
		declaration.Validate();
		CssLength length;
		// A token that is not a length throws UnexpectedTokenException carrying that token.
		if (!new CssValueParser().TryParse(declaration.FirstValue, out length))
		{
			throw new UnexpectedTokenException(declaration.FirstValue);
		}
		return new NumberProperty(declaration.FirstValue, length);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new TextIndentProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextIndentProperty CreateDefault()
	{
		return new TextIndentProperty(NumberProperty.CreateZero());
	}
}
