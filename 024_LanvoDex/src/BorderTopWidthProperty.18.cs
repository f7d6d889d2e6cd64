/*
 * Represents the border-top-width declaration, built either from parsed terms or from a ready
 * value. Parse turns the term list into a BorderWidthValue holding either a BorderWidth keyword or
 * a length.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderTopWidthProperty : CssProperty2<BorderWidthValue>
{
	internal BorderTopWidthProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, term, values)
	{
	}



	internal BorderTopWidthProperty(BorderWidthValue value)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, value)
	{
	}



	private BorderTopWidthProperty()
	{
	}

	internal override BorderWidthValue Parse(System.Collections.Generic.IList<CssTerm> values)
	{
		// The parser is advanced with ᜀ and the result of ᜁ is handed to this declaration through
		// CssDeclarationSetter, so both steps must run before ᜂ reads the term to classify.
		CssValueParser parser = new CssValueParser(ᜊ(), values);
		parser.ᜀ();
		((CssDeclarationSetter)this).ᜀ(parser.ᜁ());
		CssTerm term = parser.ᜂ();
		// Thin, thick and medium tokens convert to BorderWidth, while every other token type goes
		// to LengthParser. A failure in either branch throws CssParseException carrying the
		// offending term.
		switch (term.ᜅ())
		{
		case TokenType.KeywordThin:
		case TokenType.KeywordThick:
		case TokenType.KeywordMedium:
		{
			if (new spr᩼<LanvoDex.General.Paper.Css.Model.BorderWidth>().ᜀ(term, out LanvoDex.General.Paper.Css.Model.BorderWidth width))
			{
				return new BorderWidthValue(term, width);
			}
			throw new CssParseException(term);
		}
		default:
		{
			FormatCulture length = default(FormatCulture);
			if (new LengthParser().ᜀ(term, out length))
			{
				return new BorderWidthValue(term, length);
			}
			throw new CssParseException(term);
		}
		}
	}

	protected override CssProperty2<BorderWidthValue> CreateDefault()
	{
		return new BorderTopWidthProperty();
	}

	/// <summary>
	/// Each read builds a new instance from BorderWidthValue.ᜂ(), so callers never share one
	/// object.
	/// </summary>
	public static BorderTopWidthProperty Initial
	{
		get
		{
			return new BorderTopWidthProperty(BorderWidthValue.ᜂ());
		}
	}
}
