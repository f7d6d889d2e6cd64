/*
 * Converts the CSS font-variant-alternates values to and from text and tokens. Format maps each of
 * the eight enum members to a string. TryParse lowercases the input and looks it up in a
 * dictionary that is built on first use and shared through KeywordTable. It then turns the stored
 * index 0 to 7 into the enum member. TryParseToken maps the reader's current token type straight
 * to a member. String parsing and token parsing therefore use separate lookup paths, and a new
 * value must be added to both.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

namespace LanvoDex.General.Paper.Css.Converter
{
	internal class FontVariantAlternatesConverter : StyleConverter<FontVariantAlternates>
	{
		public override string Format(FontVariantAlternates value)
		{
			// The same num is passed to every string lookup in this method.
			int num = 6;
			switch (value)
			{
			case FontVariantAlternates.Normal:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.Stylistic:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.HistoricalForms:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.Styleset:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.CharacterVariant:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.Swash:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.Ornaments:
				return PdfNamedAction.b("", num);
			case FontVariantAlternates.Annotation:
				return PdfNamedAction.b("", num);
			// Any value outside the eight named members, such as an unchecked cast from an int,
			// ends here with ArgumentException.
			default:
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
		}

		public override bool TryParse(string value, out FontVariantAlternates result)
		{
			string text;
			int key;
			int num = 6;
			// Lowercasing makes the lookup case-insensitive, so mixed-case input finds the same
			// entry. A null value throws at the ToLower call.
			if ((text = value.ToLower()) != null)
			{
				// The table is built only when the shared field is still null. After that, every
				// call reuses it, and the capacity of 8 matches its eight entries.
				if (KeywordTable.FontVariantAlternatesKeys == null)
				{
					KeywordTable.FontVariantAlternatesKeys = new Dictionary<string, int>(8)
					{
						{
							PdfNamedAction.b("", num),
							0
						},
						{
							PdfNamedAction.b("", num),
							1
						},
						{
							PdfNamedAction.b("", num),
							2
						},
						{
							PdfNamedAction.b("", num),
							3
						},
						{
							PdfNamedAction.b("", num),
							4
						},
						{
							PdfNamedAction.b("", num),
							5
						},
						{
							PdfNamedAction.b("", num),
							6
						},
						{
							PdfNamedAction.b("", num),
							7
						}
					};
				}
				// The indexes follow the order used in Format. For example, an entry stored as 4
				// yields CharacterVariant.
				if (KeywordTable.FontVariantAlternatesKeys.TryGetValue(text, out key))
				{
					switch (key)
					{
					case 0:
						result = FontVariantAlternates.Normal;
						return true;
					case 1:
						result = FontVariantAlternates.Stylistic;
						return true;
					case 2:
						result = FontVariantAlternates.HistoricalForms;
						return true;
					case 3:
						result = FontVariantAlternates.Styleset;
						return true;
					case 4:
						result = FontVariantAlternates.CharacterVariant;
						return true;
					case 5:
						result = FontVariantAlternates.Swash;
						return true;
					case 6:
						result = FontVariantAlternates.Ornaments;
						return true;
					case 7:
						result = FontVariantAlternates.Annotation;
						return true;
					}
				}
			}
			// Unknown text throws ArgumentException here, so whenever this method returns, it
			// returns true.
			throw new ArgumentException(PdfNamedAction.b("", num));
		}

		public override bool TryParseToken(TokenReader reader, out FontVariantAlternates result)
		{
			// Only the current token's type is examined, and nothing in this method advances the
			// reader.
			switch (reader.CurrentType())
			{
			case TokenType.KeywordNormal:
				result = FontVariantAlternates.Normal;
				return true;
			case TokenType.KeywordStylistic:
				result = FontVariantAlternates.Stylistic;
				return true;
			case TokenType.KeywordHistoricalForms:
				result = FontVariantAlternates.HistoricalForms;
				return true;
			case TokenType.KeywordStyleset:
				result = FontVariantAlternates.Styleset;
				return true;
			case TokenType.KeywordCharacterVariant:
				result = FontVariantAlternates.CharacterVariant;
				return true;
			case TokenType.KeywordSwash:
				result = FontVariantAlternates.Swash;
				return true;
			case TokenType.KeywordOrnaments:
				result = FontVariantAlternates.Ornaments;
				return true;
			case TokenType.KeywordAnnotation:
				result = FontVariantAlternates.Annotation;
				return true;
			}
			// For any other token, Normal is only a placeholder, and the false return tells
			// callers to ignore it.
			result = FontVariantAlternates.Normal;
			return false;
		}
	}
}
