/*
 * Converts Visibility values to and from keyword text. Format returns strings from
 * PdfNamedAction.b, TryParse compares lowercased text with such strings in the order Collapse,
 * Hidden, Visible, and TryParseToken checks the token type from reader.ᜅ() in the same order.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VisibilityConverter : KeywordConverter<Visibility> {

	public override string Format(Visibility value) {
		int key = 13;
		switch (value) {
		case Visibility.Visible:
			return PdfNamedAction.b("", key);
		case Visibility.Hidden:
			return PdfNamedAction.b("", key);
		case Visibility.Collapse:
			return PdfNamedAction.b("", key);
		default:
			// Only an enum value outside the three named members reaches this throw.
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
	}

	public override bool TryParse(string text, out Visibility value) {
		int key = 6;
		// Lowercasing depends on the current culture, and a null text throws here.
		string lower = text.ToLower();
		if (lower == PdfNamedAction.b("", key)) {
			value = Visibility.Collapse;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = Visibility.Hidden;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = Visibility.Visible;
			return true;
		}
		// Text that matches no branch throws ArgumentException rather than returning false.
		throw new ArgumentException(PdfNamedAction.b("", key));
	}

	public override bool TryParseToken(TokenReader reader, out Visibility value) {
		// ᜅ() is called once and its result is kept, so every comparison tests the same token.
		TokenType token = reader.ᜅ();
		if (token == TokenType.KeywordCollapse) {
			value = Visibility.Collapse;
			return true;
		}
		if (token == TokenType.KeywordHidden) {
			value = Visibility.Hidden;
			return true;
		}
		if (token == TokenType.KeywordVisible) {
			value = Visibility.Visible;
			return true;
		}
		// Any other token returns false with Visible as a placeholder value.
		value = Visibility.Visible;
		return false;
	}
}
