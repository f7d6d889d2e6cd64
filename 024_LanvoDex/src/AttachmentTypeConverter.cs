/*
 * Converts the AttachmentType enum to and from text: Format turns Scroll or Fixed into a string,
 * and two TryParse overloads read the value back from either a raw string or a TokenReader token.
 */
using System;
using Colaboradores = LanvoDex.Actions.PdfNamedAction;

internal class AttachmentTypeConverter : sprឿ<LanvoDex.General.Paper.Css.Model.AttachmentType>
{
	/// <summary>
	/// Only Scroll and Fixed are handled; any other value, such as an undefined integer cast to the
	/// enum, raises ArgumentException.
	/// </summary>
	public override string Format(LanvoDex.General.Paper.Css.Model.AttachmentType value) {
		int num = 18;
		switch (value) {
		case LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll:
			return Colaboradores.b("", num);
		case LanvoDex.General.Paper.Css.Model.AttachmentType.Fixed:
			return Colaboradores.b("", num);
		default:
			throw new ArgumentException(Colaboradores.b("", num));
		}
	}

	public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.AttachmentType result) {
		int num = 2;
		// Lowercasing makes the match case-insensitive; a null value fails here, before any
		// comparison.
		string text = value.ToLower();
		if (text == Colaboradores.b("", num)) {
			result = LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll;
			return true;
		}
		if (text == Colaboradores.b("", num)) {
			result = LanvoDex.General.Paper.Css.Model.AttachmentType.Fixed;
			return true;
		}
		// An unmatched string raises ArgumentException instead of returning false.
		throw new ArgumentException(Colaboradores.b("", num));
	}

	public override bool TryParse(TokenReader reader, out LanvoDex.General.Paper.Css.Model.AttachmentType result) {
		switch (reader.ᜅ()) {
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
			result = LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll;
			return true;
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
			result = LanvoDex.General.Paper.Css.Model.AttachmentType.Fixed;
			return true;
		default:
			// An unrecognised token still sets result to Scroll but returns false, so callers must
			// check the return value before using result.
			result = LanvoDex.General.Paper.Css.Model.AttachmentType.Scroll;
			return false;
		}
	}
}
