/*
 * Parses the richness CSS property. A value is accepted only when its first token is a unitless
 * number from 0 to 100, inclusive at both ends.
 */
using System.Collections.Generic;
 using LanvoDex.General.Paper.Css.Model;

internal class RichnessProperty :
	CssPropertyValue<NumberProperty>
{
	// Constructors

	internal RichnessProperty(Token token, System.Collections.Generic.IList<Token> tokens)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Richness, token, tokens) { }

	private RichnessProperty()
	{}

	// Internal Constructors

	internal RichnessProperty(NumberProperty value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Richness, value)
	{ }

	// Protected Methods

	internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues newParser = new DeclarationValues(Reader(), tokens);
		CssLength value;

		// Each rejection throws UnexpectedTokenException on the first value: a token that does not
		// parse, a number with a unit, or a negative number.
		if (!new CssValueParser(true).TryParse(newParser.FirstValue, out value))
		{
			throw new UnexpectedTokenException(newParser.FirstValue);
		}
		else
		{
			if (value.Unit() != LanvoDex.General.Paper.Css.Model.CssUnitType.Number)
			{
				throw new UnexpectedTokenException(newParser.FirstValue);
			}
			else
			{
				if (value.Value() < 0f)
				{
					throw new UnexpectedTokenException(newParser.FirstValue);
				}
				else
				{
					if (!(value.Value() > 100f))
					{
						return new NumberProperty(newParser.FirstValue, value);
					}
				}
			}
		}

		// Reached only when the value is above 100; for example, 100 is returned, but 100.5 ends
		// up here.
		throw new UnexpectedTokenException(newParser.FirstValue);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new RichnessProperty();
	}

	// Public Methods

	public static RichnessProperty CreateDefault()
	{
		// The default is the number 50, with an empty token as its source.
		return new RichnessProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(50, CssUnitType.Number)));
	}
}
