/*
 * Expands a border shorthand into its parts by classifying each token by its TokenType. Each
 * width, style or color token becomes four declarations that all share that one token.
 * CreateDefaultBorderItems builds the fallback list from each part type's static default.
 * CreateFactory returns a blank instance made through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderProperty : ShorthandProperty
{
	internal BorderProperty(CssValue3 source, IList<CssValue3> values)
		: base(PropertyType.Border, source, values)
	{
	}

	private BorderProperty()
	{
	}

	/// <summary>
	/// Appends to the caller's items and returns that same list, so an empty values list leaves it
	/// unchanged. Repeats are not checked: two width tokens add eight entries. Example: tokens
	/// ValuePx, KeywordSolid and Hexcolor give 4 + 4 + 4 = 12 added items.
	/// </summary>
	protected override PropertyList ExpandBorderTokens(IList<CssValue3> values, PropertyList items)
	{
		foreach (CssValue3 containerValue in values)
		{
			TokenType tokenType = containerValue.xog();
			switch (tokenType)
			{
			// Plain numbers, the font-relative and absolute length units, and the thin, medium and
			// thick keywords all count as a width.
			case TokenType.Number:
			case TokenType.ValueEms:
			case TokenType.ValueExs:
			case TokenType.ValuePx:
			case TokenType.ValueCm:
			case TokenType.ValueMm:
			case TokenType.ValueIn:
			case TokenType.ValuePt:
			case TokenType.ValuePc:
			case TokenType.KeywordThin:
			case TokenType.KeywordThick:
			case TokenType.KeywordMedium:
				items.Add(new BorderTopWidthProperty(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new ThicknessValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new MediumWidthValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new UnitLengthValue(ivg(), new CssValue3[1] { containerValue }));
				break;
			// KeywordNone is grouped with the line styles, so it fills the style parts and not the
			// width parts.
			case TokenType.KeywordHidden:
			case TokenType.KeywordDotted:
			case TokenType.KeywordDashed:
			case TokenType.KeywordSolid:
			case TokenType.KeywordDouble:
			case TokenType.KeywordGroove:
			case TokenType.KeywordRidge:
			case TokenType.KeywordInset:
			case TokenType.KeywordOutset:
			case TokenType.KeywordNone:
				items.Add(new HiddenStyleValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new DottedStyleValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new SolidStyleValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new GrooveStyleValue(ivg(), new CssValue3[1] { containerValue }));
				break;
			// Ident is treated as a color, so any identifier that is not one of the keyword token
			// types above lands here.
			case TokenType.Ident:
			case TokenType.Hexcolor:
				items.Add(new ColorValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new ColorNameValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new RgbColorValue(ivg(), new CssValue3[1] { containerValue }));
				items.Add(new HexColorValue(ivg(), new CssValue3[1] { containerValue }));
				break;
			// Any other token type aborts the whole expansion and reports the offending token;
			// items added for earlier tokens stay in the list.
			default:
				throw new CssParseException(containerValue);
			}
		}

		return items;
	}

	/// <summary>
	/// Twelve defaults, one for each part type the expansion can produce, listed in a different
	/// order from the expansion.
	/// </summary>
	protected override PropertyList CreateDefaultBorderItems()
	{
		PropertyList items = new PropertyList();
		items.Add(BorderTopWidthProperty.Default());
		items.Add(MediumWidthValue.ajjq());
		items.Add(UnitLengthValue.amxx());
		items.Add(ThicknessValue.obx());
		items.Add(ColorValue.ljk());
		items.Add(RgbColorValue.adoa());
		items.Add(HexColorValue.afvg());
		items.Add(ColorNameValue.aqvv());
		items.Add(HiddenStyleValue.obw());
		items.Add(SolidStyleValue.afvh());
		items.Add(GrooveStyleValue.ajjp());
		items.Add(DottedStyleValue.ixp());
		return items;
	}

	/// <summary>
	/// Returns a new instance with no source or values, built through the private constructor.
	/// </summary>
	protected override PropertyBase<FontValueType> CreateFactory()
	{
		return new BorderProperty();
	}
}
