/*
 * Parses padding-left into a NumberProperty holding the source token and its CssLength. The
 * default is 0 in the Number unit, backed by an empty token.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class PaddingLeftProperty : CssPropertyValue<NumberProperty>
{
	internal PaddingLeftProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.PaddingLeft, token, tokens)
	{
	}

	internal PaddingLeftProperty(NumberProperty value)
		: base(Model.PropertyType.PaddingLeft, value)
	{
	}

	private PaddingLeftProperty()
	{
	}

	/// <summary>
	/// A length.
	/// </summary>
	internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		CssLength length;
		// Validation runs first; then only the first value goes to a parser built with false, and
		// a token it rejects is reported as unexpected.
		if (!new CssValueParser(false).TryParse(values.FirstValue, out length))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new NumberProperty(values.FirstValue, length);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new PaddingLeftProperty();
	}

	public static PaddingLeftProperty CreateDefault()
	{
		return new PaddingLeftProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, Model.CssUnitType.Number)));
	}
}
