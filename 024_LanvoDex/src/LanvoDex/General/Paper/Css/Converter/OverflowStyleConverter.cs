/*
 * Converts the CSS overflow-style values Panner, Move, Marquee and Scrollbar to and from text and
 * tokens. Format maps each member to a string. TryParse compares lowercased input against four
 * looked-up strings in turn. TryParseToken maps the reader's current token type.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

namespace LanvoDex.General.Paper.Css.Converter
{
	internal class OverflowStyleConverter : StyleConverter<OverflowStyle>
	{
		public override string Format(OverflowStyle value)
		{
			int num = 10;
			switch (value)
			{
			case OverflowStyle.Panner:
				return PdfNamedAction.b("", num);
			case OverflowStyle.Move:
				return PdfNamedAction.b("", num);
			case OverflowStyle.Marquee:
				return PdfNamedAction.b("", num);
			case OverflowStyle.Scrollbar:
				return PdfNamedAction.b("", num);
			default:
				// Values outside the four named members throw ArgumentException.
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
		}

		public override bool TryParse(string value, out OverflowStyle result)
		{
			string text;
			int num = 2;
			// A null value throws at ToLower, and lowercasing makes the comparisons
			// case-insensitive.
			if ((text = value.ToLower()) != null)
			{
				// The checks run in the order Scrollbar, Panner, Move, Marquee, and the first
				// match wins.
				if (text == PdfNamedAction.b("", num))
				{
					result = OverflowStyle.Scrollbar;
					return true;
				}
				if (text == PdfNamedAction.b("", num))
				{
					result = OverflowStyle.Panner;
					return true;
				}
				if (text == PdfNamedAction.b("", num))
				{
					result = OverflowStyle.Move;
					return true;
				}
				if (text == PdfNamedAction.b("", num))
				{
					result = OverflowStyle.Marquee;
					return true;
				}
			}
			// Text that matches none of the four throws, so the method never returns false.
			throw new ArgumentException(PdfNamedAction.b("", num));
		}

		public override bool TryParseToken(TokenReader reader, out OverflowStyle result)
		{
			TokenType tokenType = reader.CurrentType();
			// These nested checks act as a switch over four keyword tokens.
			if (tokenType != TokenType.KeywordMove)
			{
				if (tokenType != TokenType.KeywordScrollbar)
				{
					if (tokenType != TokenType.KeywordPanner)
					{
						if (tokenType != TokenType.KeywordMarquee)
						{
							// For an unmatched token, Scrollbar is only a placeholder, and the
							// false return marks it invalid.
							result = OverflowStyle.Scrollbar;
							return false;
						}
						result = OverflowStyle.Marquee;
						return true;
					}
					else
					{
						result = OverflowStyle.Panner;
						return true;
					}
				}
				else
				{
					result = OverflowStyle.Scrollbar;
					return true;
				}
			}
			else
			{
				result = OverflowStyle.Move;
				return true;
			}
		}
	}
}
