/*
 * Parses stress into a NumberProperty using a CssValueParser built with true. The default is 50 in
 * the Number unit, held with an empty token.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class StressProperty : CssPropertyValue<NumberProperty>
{
	internal StressProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.Stress, token, tokens)
	{
	}

	internal StressProperty(NumberProperty value)
		: base(Model.PropertyType.Stress, value)
	{
	}

	private StressProperty()
	{
	}

	internal override NumberProperty ParseValue(IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		// Only FirstValue is parsed, with no Validate call beforehand; a token the parser rejects
		// becomes the exception's token.
		if (!new CssValueParser(true).TryParse(values.FirstValue, out var length))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new NumberProperty(values.FirstValue, length);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new StressProperty();
	}

	public static StressProperty CreateDefault()
	{
		return new StressProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(50f, Model.CssUnitType.Number)));
	}
}
