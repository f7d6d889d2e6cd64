/*
 * Converts between the Align enum and its text forms for CSS handling. ToActionName turns an Align
 * value into a decoded keyword string. TryReadAlign maps the current token from a TokenReader onto
 * Align. TryParseAlign matches a raw string against decoded keywords. The two readers handle
 * failure differently: the token reader returns false, while the string parser throws.
 */
using System;

internal class AlignConverter : CssValueConverter<LanvoDex.General.Paper.Css.Model.Align>
{
	public override string ToActionName(LanvoDex.General.Paper.Css.Model.Align align)
	{
		// Each of the five Align members gets its own case, and each case returns a decoded
		// keyword.
		switch (align)
		{
		case LanvoDex.General.Paper.Css.Model.Align.Top:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ開䐬", 16);
		case LanvoDex.General.Paper.Css.Model.Align.Center:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ開䐬", 16);
		case LanvoDex.General.Paper.Css.Model.Align.Bottom:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ問䐬", 16);
		case LanvoDex.General.Paper.Css.Model.Align.Left:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ開䐬", 16);
		case LanvoDex.General.Paper.Css.Model.Align.Right:
			return LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ問䐬", 16);
		// Any value outside the five members, such as an out-of-range cast, throws instead of
		// returning a fallback.
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ問䐬", 16));
		}
	}

	public override bool TryReadAlign(TokenReader reader, out LanvoDex.General.Paper.Css.Model.Align align)
	{
		// Only the five keyword token types are recognised; the reader's position is left as it
		// was.
		LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.GetTokenType();
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
			align = LanvoDex.General.Paper.Css.Model.Align.Left;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
			align = LanvoDex.General.Paper.Css.Model.Align.Center;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
			align = LanvoDex.General.Paper.Css.Model.Align.Right;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
			align = LanvoDex.General.Paper.Css.Model.Align.Top;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
			align = LanvoDex.General.Paper.Css.Model.Align.Bottom;
			return true;
		}
		// The out parameter must be assigned even on failure, so Top is set, and callers must rely
		// on the false return rather than on this value.
		align = LanvoDex.General.Paper.Css.Model.Align.Top;
		return false;
	}

	public override bool TryParseAlign(string text, out LanvoDex.General.Paper.Css.Model.Align align)
	{
		string value;
		// Input is lowercased before comparison, so matching ignores case: "TOP" and "top" behave
		// the same.
		if ((value = text.ToLower()) == null)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7));
		}
		// The comparisons run in order and the first match wins, so an earlier keyword takes
		// priority over later ones.
		if (value == LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7))
		{
			align = LanvoDex.General.Paper.Css.Model.Align.Top;
			return true;
		}
		if (value == LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7))
		{
			align = LanvoDex.General.Paper.Css.Model.Align.Center;
			return true;
		}
		if (value == LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7))
		{
			align = LanvoDex.General.Paper.Css.Model.Align.Bottom;
			return true;
		}
		if (value == LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7))
		{
			align = LanvoDex.General.Paper.Css.Model.Align.Left;
			return true;
		}
		if (value == LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7))
		{
			align = LanvoDex.General.Paper.Css.Model.Align.Right;
			return true;
		}
		// Unlike TryReadAlign, a string that matches no keyword throws rather than returning
		// false.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜀὩ乴万", 7));
	}
}
