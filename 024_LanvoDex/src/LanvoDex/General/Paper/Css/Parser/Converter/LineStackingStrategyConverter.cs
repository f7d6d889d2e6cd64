/*
 * Converts LineStackingStrategy values to and from text. ToText maps each of the four values to
 * its own string. TryParseToken maps the keyword token type read from a CssTokenReader onto the
 * matching value. TryParse compares lowercased text with the stored strings, checking them in the
 * same order as the enum cases.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

namespace LanvoDex.General.Paper.Css.Parser.Converter
{
	internal class LineStackingStrategyConverter : sprើ<LineStackingStrategy>
	{
		/// <summary>
		/// Values outside the four cases, such as an integer cast to the enum, skip every case and
		/// reach the ArgumentException after the switch.
		/// </summary>
		public override string ToText(LineStackingStrategy value)
		{
			switch (value)
			{
			case LineStackingStrategy.InlineLineHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", 13);
			case LineStackingStrategy.BlockLineHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", 13);
			case LineStackingStrategy.MaxHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", 13);
			case LineStackingStrategy.GridHeight:
				return LanvoDex.Actions.PdfNamedAction.b("", 13);
			}
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}

		public override bool TryParseToken(CssTokenReader reader, out LineStackingStrategy result)
		{
			TokenType keyword = reader.ᜅ();
			switch (keyword)
			{
			case TokenType.KeywordInlineLineHeight:
				result = LineStackingStrategy.InlineLineHeight;
				return true;
			case TokenType.KeywordBlockLineHeight:
				result = LineStackingStrategy.BlockLineHeight;
				return true;
			case TokenType.KeywordMaxHeight:
				result = LineStackingStrategy.MaxHeight;
				return true;
			case TokenType.KeywordGridHeight:
				result = LineStackingStrategy.GridHeight;
				return true;
			}
			// An out parameter must be assigned, so an unmatched token leaves InlineLineHeight in
			// result while false tells the caller that nothing was recognized.
			result = LineStackingStrategy.InlineLineHeight;
			return false;
		}

		public override bool TryParse(string text, out LineStackingStrategy result)
		{
			// Lowercasing first makes the match case-insensitive, so any casing of a keyword
			// yields the same value.
			string text2 = text.ToLower();
			if (text2 != null)
			{
				if (text2 == LanvoDex.Actions.PdfNamedAction.b("", 11))
				{
					result = LineStackingStrategy.InlineLineHeight;
					return true;
				}
				if (text2 == LanvoDex.Actions.PdfNamedAction.b("", 11))
				{
					result = LineStackingStrategy.BlockLineHeight;
					return true;
				}
				if (text2 == LanvoDex.Actions.PdfNamedAction.b("", 11))
				{
					result = LineStackingStrategy.MaxHeight;
					return true;
				}
				if (text2 == LanvoDex.Actions.PdfNamedAction.b("", 11))
				{
					result = LineStackingStrategy.GridHeight;
					return true;
				}
			}
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
	}
}
