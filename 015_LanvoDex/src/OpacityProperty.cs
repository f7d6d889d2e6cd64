/*
 * Holds opacity as a number whose default is 1 in the Number unit, paired with an empty token
 * because the default has no source text.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OpacityProperty : CssPropertyValue<NumberProperty>
{
	internal OpacityProperty(Token keyword, IList<Token> tokens)
		: base(PropertyType.Opacity, keyword, tokens)
	{
	}

	internal OpacityProperty(NumberProperty value)
		: base(PropertyType.Opacity, value)
	{
	}

	private OpacityProperty()
	{
	}

	/// <summary>
	/// A plain number.
	/// </summary>
	internal override NumberProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
	{
		DeclarationValues values = new DeclarationValues(Reader(), tokens);
		values.Validate();
		CssLength length;
		// The first value is converted to a CssLength by CssValueParser. On failure the exception
		// names that token; on success the result keeps both the token and the parsed length.
		if (!new CssValueParser(true).TryParse(values.FirstValue, out length))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new NumberProperty(values.FirstValue, length);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new OpacityProperty();
	}

	public static OpacityProperty CreateDefault()
	{
		return new OpacityProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(1f, CssUnitType.Number)));
	}
}
