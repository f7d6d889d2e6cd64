/*
 * Converts the five Align values to and from keyword text. ToName turns a value into a string,
 * TryParseToken reads the current token type of a CssTokenReader, and TryParse matches a whole
 * string after lowering it. The two parsers recognise the same five values but fail differently:
 * the token path returns false, while TryParse and ToName throw ArgumentException.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.Model
{
	internal class AlignConverter : EnumKeywordUIntValuePropertyDeclarationBase<LanvoDex.General.Paper.Css.Model.Align>
	{
		public override string ToName(LanvoDex.General.Paper.Css.Model.Align value)
		{
			// Any value outside the five listed cases, such as an integer cast to Align, falls
			// through to the ArgumentException below.
			switch (value)
			{
				case LanvoDex.General.Paper.Css.Model.Align.Left:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", 12);
				}
				case LanvoDex.General.Paper.Css.Model.Align.Center:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", 12);
				}
				case LanvoDex.General.Paper.Css.Model.Align.Right:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", 12);
				}
				case LanvoDex.General.Paper.Css.Model.Align.Top:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", 12);
				}
				case LanvoDex.General.Paper.Css.Model.Align.Bottom:
				{
					return LanvoDex.Actions.PdfNamedAction.b("", 12);
				}
			}
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}

		public override bool TryParseToken(CssTokenReader reader, out LanvoDex.General.Paper.Css.Model.Align value)
		{
			TokenType tokenType = reader.GetTokenType();
			switch (tokenType)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Left;
					return true;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Center;
					return true;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Right;
					return true;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Top;
					return true;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Bottom;
					return true;
				}
			}
			// An out parameter must be assigned on every path, so an unrecognised token still sets
			// Top; the false result tells the caller to ignore it.
			value = LanvoDex.General.Paper.Css.Model.Align.Top;
			return false;
		}

		public override bool TryParse(string text, out LanvoDex.General.Paper.Css.Model.Align value)
		{
			string lowerText;
			// ToLower without arguments uses the current culture, so matching follows that
			// culture's lowering rules; a null text throws before any comparison.
			if ((lowerText = text.ToLower()) != null)
			{
				// The comparisons run in the order Top, Center, Bottom, Left, Right, and the first
				// equal string decides the result.
				if (lowerText == LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Top;
					return true;
				}
				if (lowerText == LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Center;
					return true;
				}
				if (lowerText == LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Bottom;
					return true;
				}
				if (lowerText == LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Left;
					return true;
				}
				if (lowerText == LanvoDex.Actions.PdfNamedAction.b("", 3))
				{
					value = LanvoDex.General.Paper.Css.Model.Align.Right;
					return true;
				}
			}
			// Unlike TryParseToken, text that matches none of the five strings throws here instead
			// of returning false, so callers must expect the exception.
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
	}
}
