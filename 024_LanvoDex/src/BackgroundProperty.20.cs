using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// A css shorthand property that splits its values into text decoration parts
/// </summary>
internal class BackgroundProperty : CssPropertyBase
{
	/// <summary>
	/// Create a new BackgroundProperty property value instance.
	/// </summary>
	/// <param name="name">The name of the css property</param>
	/// <param name="parts">The values of the css property</param>
	internal BackgroundProperty(CssToken name, IList<CssToken> parts)
		: base(PropertyType.Background, name, parts)
	{ }

	private BackgroundProperty()
	{ }


	/// <summary>
	/// Parse a new instance of the value.
	/// </summary>
	/// <param name="source">All values that should go in this property</param>
	/// <param name="parts">List to store all created properties in</param>
	/// <returns>The filled parts list</returns>
	protected override DeclarationList ParseValues(IList<CssToken> source, DeclarationList parts)
	{
		// Each list gathers the tokens for one text decoration part, so a single declaration can
		// feed up to four properties.
		IList<CssToken> colorValues, lineValues, styleValues, skipValues;
		int i;
		CssToken t;
		TokenType tt;

		// An empty declaration has no value to split, so it is rejected and the error points at
		// the property name.
		if (source.Count == 0)
		{
			throw new CssParseException(GetNameToken());
		}

		colorValues = new List<CssToken>();
		lineValues = new List<CssToken>();
		styleValues = new List<CssToken>();
		skipValues = new List<CssToken>();

		for (i = 0; i < source.Count; i++)
		{
			t = source[i];
			tt = t.GetTokenType();
			switch (tt)
			{
				// Any plain identifier counts as a colour, so a named colour and an unknown
				// keyword both end up in the colour part.
				case TokenType.Ident:
				case TokenType.Hexcolor:
				case TokenType.Color:
					colorValues.Add(t);
					break;
				case TokenType.KeywordNone:
				case TokenType.KeywordUnderline:
				case TokenType.KeywordOverline:
				case TokenType.KeywordLineThrough:
				case TokenType.KeywordBlink:
					lineValues.Add(t);
					break;
				case TokenType.KeywordDotted:
				case TokenType.KeywordDashed:
				case TokenType.KeywordSolid:
				case TokenType.KeywordDouble:
				case TokenType.KeywordWavy:
					styleValues.Add(t);
					break;
				case TokenType.KeywordObjects:
				case TokenType.KeywordSpaces:
				case TokenType.KeywordInk:
				case TokenType.KeywordEdges:
					skipValues.Add(t);
					break;
				// Any token that fits no part fails the whole declaration, and nothing is added to
				// parts.
				default:
					throw new CssParseException(t);
			}
		}

		// A part is added only when it got at least one token; for example "underline red" adds a
		// colour and a line part but no style or skip part.
		if (colorValues.Count != 0)
		{
			parts.Add(new TextDecorationColorProperty(GetNameToken(), colorValues));
		}
		if (lineValues.Count != 0)
		{
			parts.Add(new TextDecorationLine(GetNameToken(), lineValues));
		}
		if (styleValues.Count != 0)
		{
			parts.Add(new TextDecorationStyle(GetNameToken(), styleValues));
		}
		if (skipValues.Count != 0)
		{
			parts.Add(new TextDecorationSkip(GetNameToken(), skipValues));
		}
		return parts;
	}

	protected override DeclarationList CreateDefaultValues()
	{
		// Each part gets its own default here, unlike ParseValues, which leaves absent parts out.
		DeclarationList list = new DeclarationList();
		list.Add(TextDecorationColorProperty.CreateBlack());
		list.Add(TextDecorationLine.CreateDefault());
		list.Add(TextDecorationStyle.CreateDefault());
		list.Add(TextDecorationSkip.CreateDefault());
		return list;
	}

	protected override PropertyBase<PropertyDefinition> CreateEmpty()
	{
		return new BackgroundProperty();
	}
}
