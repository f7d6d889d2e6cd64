/// <summary>
/// Turns a background shorthand's terms into up to four grouped values by sorting each term on its
/// token type. Colour, hex colour and identifier tokens go to a UrlValue; none, underline,
/// overline, line-through and blink go to a KeywordValue; dotted, dashed, solid, double and wavy go
/// to a DecorationValue; objects, spaces, ink and edges go to a BorderStyleValue. DefaultValues
/// supplies one default per group in that same order. CreateInstance returns a blank instance
/// through the private constructor.
/// </summary>
internal class BackgroundProperty : ShorthandProperty
{
	internal BackgroundProperty(CssTerm nameTerm, global::System.Collections.Generic.IList<CssTerm> terms)
		: base(global::LanvoDex.General.Paper.Css.Model.PropertyType.Background, nameTerm, terms)
	{
	}

	private BackgroundProperty()
	{
	}

	protected override AnimationItemList ParseTokens(global::System.Collections.Generic.IList<CssTerm> terms, AnimationItemList values)
	{
		// An empty term list is rejected, and the exception points at the property's name term.
		if (terms.Count == 0)
		{
			throw new CssParseException(NameTerm());
		}
		global::System.Collections.Generic.IList<CssTerm> colorTerms = new global::System.Collections.Generic.List<CssTerm>();
		global::System.Collections.Generic.IList<CssTerm> lineTerms = new global::System.Collections.Generic.List<CssTerm>();
		global::System.Collections.Generic.IList<CssTerm> styleTerms = new global::System.Collections.Generic.List<CssTerm>();
		global::System.Collections.Generic.IList<CssTerm> skipTerms = new global::System.Collections.Generic.List<CssTerm>();
		// A single pass fills the buckets, and terms within a bucket keep their input order. A
		// repeated keyword lands twice in the same bucket and is not rejected here.
		for (int i = 0; i < terms.Count; i++)
		{
			CssTerm term = terms[i];
			global::LanvoDex.General.Paper.Css.Parser.TokenType tokenType = term.GetTokenType();
			switch (tokenType)
			{
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.Color:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				colorTerms.Add(term);
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
				lineTerms.Add(term);
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
				styleTerms.Add(term);
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
				skipTerms.Add(term);
				break;
			// Any other token type aborts the whole parse and names the offending term. Values are
			// only added after the loop, so nothing is appended to values on failure.
			default:
				throw new CssParseException(term);
			}
		}
		// Groups are appended in a fixed order whatever the input order. For example, "solid red
		// underline" yields UrlValue(red), KeywordValue(underline) and DecorationValue(solid).
		// Groups with no terms are left out rather than filled with defaults.
		if (colorTerms.Count != 0)
		{
			values.Add(new UrlValue(NameTerm(), colorTerms));
		}
		if (lineTerms.Count != 0)
		{
			values.Add(new KeywordValue(NameTerm(), lineTerms));
		}
		if (styleTerms.Count != 0)
		{
			values.Add(new DecorationValue(NameTerm(), styleTerms));
		}
		if (skipTerms.Count != 0)
		{
			values.Add(new BorderStyleValue(NameTerm(), skipTerms));
		}
		return values;
	}

	protected override AnimationItemList DefaultValues()
	{
		AnimationItemList list = new AnimationItemList();
		list.Add(UrlValue.CreateDefault());
		list.Add(KeywordValue.CreateDefault());
		list.Add(DecorationValue.CreateDefault());
		list.Add(BorderStyleValue.CreateDefault());
		return list;
	}

	protected override CssProperty<PropertyValue> CreateInstance()
	{
		return new BackgroundProperty();
	}
}
