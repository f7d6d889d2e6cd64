/*
 * Parses padding-bottom into a NumberProperty that pairs the source token with a CssLength. The
 * default is 0 in the Number unit, with an empty token because it has no source text.
 */
using System.Collections.Generic;
using Model = LanvoDex.General.Paper.Css.Model;

internal class PaddingBottomProperty : CssPropertyValue<NumberProperty>
{
	internal PaddingBottomProperty(Token token, IList<Token> tokens)
		: base(Model.PropertyType.PaddingBottom, token, tokens)
	{
	}

	internal PaddingBottomProperty(NumberProperty value)
		: base(Model.PropertyType.PaddingBottom, value)
	{
	}

	private PaddingBottomProperty()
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
		// The parser is built with false, whereas the pause-after and stress parsers pass true; a
		// token it turns down is thrown back in UnexpectedTokenException.
		if (!new CssValueParser(false).TryParse(values.FirstValue, out length))
		{
			throw new UnexpectedTokenException(values.FirstValue);
		}
		return new NumberProperty(values.FirstValue, length);
	}

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new PaddingBottomProperty();
	}

	public static PaddingBottomProperty CreateDefault()
	{
		return new PaddingBottomProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, Model.CssUnitType.Number)));
	}
}
