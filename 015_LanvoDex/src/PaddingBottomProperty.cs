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

	protected override CssPropertyValue<NumberProperty> CreateInstance()
	{
		return new PaddingBottomProperty();
	}

	public static PaddingBottomProperty CreateDefault()
	{
		return new PaddingBottomProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(0f, Model.CssUnitType.Number)));
	}
}
