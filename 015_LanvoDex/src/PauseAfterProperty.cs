/*
 * Parses pause-after into a NumberProperty whose length comes from CssValueParser built with true.
 * The default is 0 in the Number unit with an empty token.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class PauseAfterProperty : CssPropertyValue<NumberProperty>
{
	internal PauseAfterProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.PauseAfter, token, tokens)
	{
	}

	private PauseAfterProperty()
	{
	}

	internal PauseAfterProperty(NumberProperty value)
		: base(Model.PropertyType.PauseAfter, value)
	{
	}

	internal override NumberProperty ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// No Validate call precedes this; only FirstValue is handed to the parser, and a rejected
		// token is raised as UnexpectedTokenException.
		if (!new CssValueParser(true).TryParse(values.FirstValue, out var length))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new NumberProperty(values.FirstValue, length);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new PauseAfterProperty();
	}

	public static PauseAfterProperty CreateDefault()
	{
		return new PauseAfterProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, Model.CssUnitType.Number)));
	}
}
