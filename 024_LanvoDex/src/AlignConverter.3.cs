/*
 * Converts the Align enum to and from text and parser tokens through three overrides of the sprួ
 * base. Format turns a value into a string, TryReadToken maps a keyword TokenType to a value, and
 * TryParse matches lowercased text against fixed literals. The class declares no fields, so the
 * three methods can be called in any order.
 */
using System;

internal class AlignConverter : sprួ<LanvoDex.General.Paper.Css.Model.Align> {
	public override string Format(LanvoDex.General.Paper.Css.Model.Align value)
	{
		// Each of the five named members returns its own literal; any other value, such as
		// (Align)99, reaches the default branch and throws ArgumentException.
		switch (value)
		{
		case LanvoDex.General.Paper.Css.Model.Align.Top:
			return LanvoDex.Actions.PdfNamedAction.b("⸾㰠┡ḣ㠥⸥ㄧᰩㄱㄭ㔯☱⸳⤵㼷㼻㼭㼿⸻㬽⸿㼱㼳㼵㼷", 17);
		case LanvoDex.General.Paper.Css.Model.Align.Center:
			return LanvoDex.Actions.PdfNamedAction.b("⸾㰠┡ḣ㠥⸥ㄧᰩㄱㄻ⸺㤺㰂⸂㝃⸄㤆ㄈ㰊㈌⸎∐㬒⸔㠖⸖㠘㄰⠪㈜", 17);
		case LanvoDex.General.Paper.Css.Model.Align.Bottom:
			return LanvoDex.Actions.PdfNamedAction.b("⸾㰠┡ḣ㠥⸥ㄧᰩㄱㄳ㈵㸷㼹", 17);
		case LanvoDex.General.Paper.Css.Model.Align.Left:
			return LanvoDex.Actions.PdfNamedAction.b("⸾㰠┡ḣ㠥⸥ㄧᰩㄱㄫ㔭☯⸱", 17);
		case LanvoDex.General.Paper.Css.Model.Align.Right:
			return LanvoDex.Actions.PdfNamedAction.b("⸾㰠┡ḣ㠥⸥ㄧᰩㄱㄲ䘴㼸㼺㼬㼾⸺㬼", 17);
		default:
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("⸒㤔㜖㐘㤚⸜㼞㰠㌢㔤㠦㔨㔪㔬㤮㄰㌲㄰㘴㐶", 17));
		}
	}

	public override bool TryReadToken(TokenReader reader, out LanvoDex.General.Paper.Css.Model.Align result)
	{
		// Switches on the TokenType returned by reader.ᜅ(); the five keyword tokens map one-to-one
		// onto Align members.
		switch (reader.ᜅ())
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
			result = LanvoDex.General.Paper.Css.Model.Align.Left;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
			result = LanvoDex.General.Paper.Css.Model.Align.Center;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
			result = LanvoDex.General.Paper.Css.Model.Align.Right;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
			result = LanvoDex.General.Paper.Css.Model.Align.Top;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
			result = LanvoDex.General.Paper.Css.Model.Align.Bottom;
			return true;
		default:
			// An out parameter must be assigned on every path, so Top is only a placeholder here;
			// the false return tells the caller to ignore it.
			result = LanvoDex.General.Paper.Css.Model.Align.Top;
			return false;
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.Align result)
	{
		string text;
		// ToLower lowercases under the current culture, making the checks below case-insensitive;
		// a null value throws NullReferenceException at this call.
		if ((text = value.ToLower()) == null)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("✺㰁\u2e47㐃㌅㜇ⴉㄋ㠍✺、⼒℺ㄔ㐖㤘⸚ㄜ㄰", 16));
		}
		// The literals are tested in order (Bottom, Left, Top, Center, Right) with ordinal
		// equality, and the first match returns.
		if (text == LanvoDex.Actions.PdfNamedAction.b("⤾㴠", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.Align.Bottom;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("\u2e8f㠈Ὂぃ㔅㈇", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.Align.Left;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("\u2e9c㰎㴐ὒ㨕㤗㜙ヽ㜟", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.Align.Top;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("\u2e9c㰎㴐ὒ㨕㨗ㄙォ㼝㘟メ回㄰㜰", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.Align.Center;
			return true;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("✺㰁\u2e47\u0e49⬋↍㴏⼑├㍓㠕㐗ベィ", 16))
		{
			result = LanvoDex.General.Paper.Css.Model.Align.Right;
			return true;
		}
		// Text that matches no literal ends here, so this method either returns true or throws; it
		// never returns false.
		throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("✺㰁\u2e47㐃㌅㜇ⴉㄋ㠍✺、⼒℺ㄔ㐖㤘⸚ㄜ㄰", 16));
	}
}
