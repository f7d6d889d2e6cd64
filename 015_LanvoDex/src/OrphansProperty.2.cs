/*
 * Orphans CSS property: the value must be one integer token, stored as a unitless CssLength inside
 * a CssTextIndent, and the initial value is 2.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class OrphansProperty : TypedStyleProperty<CssTextIndent>
{
	internal OrphansProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
		: base(PropertyType.Orphans, token, tokens)
	{
	}

	internal OrphansProperty(CssTextIndent value)
		: base(PropertyType.Orphans, value)
	{
	}

	private OrphansProperty()
	{
	}

	internal override CssTextIndent TypedValue(System.Collections.Generic.IList<TokenReader> tokens)
	{
		ValueTokenParser parser = new ValueTokenParser(this.Kind, tokens);
		parser.Parse();
		// The !important flag is stored before either check can throw.
		SetImportant(parser.IsImportant);
		if (parser.Token.Type != TokenType.Integer)
		{
			throw new CssParseException(parser.Token);
		}
		int value;
		// An integer token outside the Int32 range fails TryParse and is rejected as well; for
		// example, the token 3 becomes CssLength(3, Number).
		if (!int.TryParse(parser.Token.Text, out value))
		{
			throw new CssParseException(parser.Token);
		}
		return new CssTextIndent(parser.Token, new CssLength(value, CssUnitType.Number));
	}

	protected override TypedStyleProperty<CssTextIndent> CreateInstance()
	{
		return new OrphansProperty();
	}

	public static OrphansProperty Initial
	{
		get
		{
			return new OrphansProperty(new CssTextIndent(TokenReader.Empty, new CssLength(2f, CssUnitType.Number)));
		}
	}
}
