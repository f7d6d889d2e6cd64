/*
 * Holds flex-grow as a number, defaulting to zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexGrowProperty : CssPropertyValue<NumberProperty>
{
	internal FlexGrowProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.FlexGrow, keyword, tokens)
	{
	}

	internal FlexGrowProperty(NumberProperty value)
		: base(PropertyType.FlexGrow, value)
	{
	}

	private FlexGrowProperty()
	{
	}

	internal override NumberProperty ParseValue(IList<Token> tokens)
	{
		// The declaration is validated and then only its first value is read.
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		NumberProperty result = new NumberProperty(values.FirstValue);
		// Negative values are rejected while zero passes, so "-1" throws on that token and "0"
		// parses to the same value as the default.
		if (result.GetNumber().Value() < 0f)
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return result;
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new FlexGrowProperty();
	}

	public static FlexGrowProperty CreateDefault()
	{
		return new FlexGrowProperty(NumberProperty.CreateZero());
	}
}
