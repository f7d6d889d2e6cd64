/*
 * Converts the two-valued ColumnSpan enum to and from CSS text, by formatting a value as a string
 * and by parsing either a tokenizer token or a raw string into it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

namespace LanvoDex.General.Paper.Css.Property.A
{
	internal class ColumnSpanConverter : CssValueConverter<ColumnSpan>
	{
		public override string Format(ColumnSpan value)
		{
			switch (value)
			{
			case ColumnSpan.One:
				return PdfNamedAction.b("", 10);
			case ColumnSpan.All:
				return PdfNamedAction.b("", 10);
			default:
				// Any value outside the two members, such as an integer cast to ColumnSpan,
				// throws.
				throw new ArgumentException(PdfNamedAction.b("", 10));
			}
		}

		public override bool TryParse(CssToken token, out ColumnSpan result)
		{
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
			if (tokenType == TokenType.KeywordAll)
			{
				result = ColumnSpan.All;
				return true;
			}
			// Tokens other than the two keywords fail, with result still set to One.
			if (tokenType != TokenType.KeywordOne)
			{
				result = ColumnSpan.One;
				return false;
			}
			result = ColumnSpan.One;
			return true;
		}

		public override bool TryParse(string value, out ColumnSpan result)
		{
			string lowered;
			// Lowercasing once makes the keyword checks below case-insensitive.
			if ((lowered = value.ToLower()) != null)
			{
				if (lowered == PdfNamedAction.b("", 12))
				{
					result = ColumnSpan.One;
					return true;
				}
				if (lowered == PdfNamedAction.b("", 12))
				{
					result = ColumnSpan.All;
					return true;
				}
			}
			// Unmatched strings throw instead of returning false.
			throw new ArgumentException(PdfNamedAction.b("", 12));
		}
	}
}
