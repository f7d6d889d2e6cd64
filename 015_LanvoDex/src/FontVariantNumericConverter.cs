/*
 * Converts the nine FontVariantNumeric members to and from CSS keywords. ToCss writes a member as
 * its keyword string. TryParse lowers the text, looks it up in a lazily built keyword-to-index
 * table and turns the index into a member. TryReadToken maps the reader's token type straight to a
 * member. The table order, the index switch and the enum members must stay in step, or a keyword
 * will parse to the wrong member.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

internal class FontVariantNumericConverter : EnumConverterBase<FontVariantNumeric>
{
	/// <summary>
	/// Built on the first TryParse call and then reused. It maps each lowered keyword to an index
	/// from 0 to 8.
	/// </summary>
	private static Dictionary<string, int> keywordIndexes;

	public override string ToCss(FontVariantNumeric value)
	{
		switch (value)
		{
		case FontVariantNumeric.Normal:
			return PdfNamedAction.b("Ò", 5);
		case FontVariantNumeric.LiningNums:
			return PdfNamedAction.b("ü", 5);
		case FontVariantNumeric.OldstyleNums:
			return PdfNamedAction.b("Ì", 5);
		case FontVariantNumeric.ProportionalNums:
			return PdfNamedAction.b("Ú", 5);
		case FontVariantNumeric.TabularNums:
			return PdfNamedAction.b("Å", 5);
		case FontVariantNumeric.DiagonalFractions:
			return PdfNamedAction.b("×", 5);
		case FontVariantNumeric.StackedFractions:
			return PdfNamedAction.b("ö", 5);
		case FontVariantNumeric.Ordinal:
			return PdfNamedAction.b("î", 5);
		case FontVariantNumeric.SlashedZero:
			return PdfNamedAction.b("Ù", 5);
		default:
			// Reached for any value outside the nine handled members, such as an integer cast to
			// the enum.
			throw new ArgumentException(PdfNamedAction.b("ø", 5));
		}
	}

	public override bool TryParse(string value, out FontVariantNumeric result)
	{
		// Lowering with the current culture makes the match case-insensitive. A null value throws
		// NullReferenceException here, before any lookup.
		string text = value.ToLower();
		if (keywordIndexes == null)
		{
			// A capacity of 9 matches the entry count. The collection initializer calls Add, so
			// two equal keys would throw ArgumentException on the first parse.
			keywordIndexes = new Dictionary<string, int>(9)
			{
				{
					PdfNamedAction.b("Ú", 6),
					0
				},
				{
					PdfNamedAction.b("ä", 6),
					1
				},
				{
					PdfNamedAction.b("¨", 6),
					2
				},
				{
					PdfNamedAction.b("Â", 6),
					3
				},
				{
					PdfNamedAction.b("á", 6),
					4
				},
				{
					PdfNamedAction.b("ù", 6),
					5
				},
				{
					PdfNamedAction.b("ê", 6),
					6
				},
				{
					PdfNamedAction.b("¹", 6),
					7
				},
				{
					PdfNamedAction.b("ü", 6),
					8
				}
			};
		}
		int index;
		if (keywordIndexes.TryGetValue(text, out index))
		{
			// Each index picks one member. For example, text whose table entry holds index 3
			// yields ProportionalNums and returns true.
			switch (index)
			{
			case 0:
				result = FontVariantNumeric.Normal;
				return true;
			case 1:
				result = FontVariantNumeric.LiningNums;
				return true;
			case 2:
				result = FontVariantNumeric.OldstyleNums;
				return true;
			case 3:
				result = FontVariantNumeric.ProportionalNums;
				return true;
			case 4:
				result = FontVariantNumeric.TabularNums;
				return true;
			case 5:
				result = FontVariantNumeric.DiagonalFractions;
				return true;
			case 6:
				result = FontVariantNumeric.StackedFractions;
				return true;
			case 7:
				result = FontVariantNumeric.Ordinal;
				return true;
			case 8:
				result = FontVariantNumeric.SlashedZero;
				return true;
			}
		}
		// Unknown text raises ArgumentException, so callers never get false from this method.
		throw new ArgumentException(PdfNamedAction.b("à", 6));
	}

	public override bool TryReadToken(TokenReader reader, out FontVariantNumeric result)
	{
		switch (reader.ᜅ())
		{
		case TokenType.KeywordNormal:
			result = FontVariantNumeric.Normal;
			return true;
		case TokenType.KeywordLiningNums:
			result = FontVariantNumeric.LiningNums;
			return true;
		case TokenType.KeywordOldstyleNums:
			result = FontVariantNumeric.OldstyleNums;
			return true;
		case TokenType.KeywordProportionalNums:
			result = FontVariantNumeric.ProportionalNums;
			return true;
		case TokenType.KeywordTabularNums:
			result = FontVariantNumeric.TabularNums;
			return true;
		case TokenType.KeywordDiagonalFractions:
			result = FontVariantNumeric.DiagonalFractions;
			return true;
		case TokenType.KeywordStackedFractions:
			result = FontVariantNumeric.StackedFractions;
			return true;
		case TokenType.KeywordOrdinal:
			result = FontVariantNumeric.Ordinal;
			return true;
		case TokenType.KeywordSlashedZero:
			result = FontVariantNumeric.SlashedZero;
			return true;
		default:
			// Normal only satisfies definite assignment; false means the token was not one of the
			// nine keywords.
			result = FontVariantNumeric.Normal;
			return false;
		}
	}
}
