/*
 * Converts TextUnderlinePosition values to and from keyword text in three independent ways that
 * share no state. Format turns a value into a string from PdfNamedAction.b, TryParse compares
 * lowercased text with such strings, and TryParseToken maps the token type returned by reader.ᜅ()
 * straight to a value.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextUnderlinePositionConverter : KeywordConverter<TextUnderlinePosition> {

	public override string Format(TextUnderlinePosition value) {
		// Every string that Format returns or puts in its exception comes from PdfNamedAction.b
		// with this one key.
		int key = 15;
		switch (value) {
		case TextUnderlinePosition.Auto:
			return PdfNamedAction.b("", key);
		case TextUnderlinePosition.Alphabetic:
			return PdfNamedAction.b("", key);
		case TextUnderlinePosition.Below:
			return PdfNamedAction.b("", key);
		case TextUnderlinePosition.Left:
			return PdfNamedAction.b("", key);
		case TextUnderlinePosition.Right:
			return PdfNamedAction.b("", key);
		default:
			// Only an enum value outside the five named members reaches this point.
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
	}

	public override bool TryParse(string text, out TextUnderlinePosition value) {
		int key = 14;
		// ToLower uses the current culture, and a null text throws NullReferenceException here
		// before any comparison.
		string lower = text.ToLower();
		// The checks run top to bottom and the first equal string decides the result.
		if (lower == PdfNamedAction.b("", key)) {
			value = TextUnderlinePosition.Auto;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = TextUnderlinePosition.Alphabetic;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = TextUnderlinePosition.Below;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = TextUnderlinePosition.Left;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = TextUnderlinePosition.Right;
			return true;
		}
		// Text that matches no branch throws ArgumentException instead of returning false, so
		// callers never see a false result from this method.
		throw new ArgumentException(PdfNamedAction.b("", key));
	}

	public override bool TryParseToken(TokenReader reader, out TextUnderlinePosition value) {
		switch (reader.ᜅ()) {
		case TokenType.KeywordAuto:
			value = TextUnderlinePosition.Auto;
			return true;
		case TokenType.KeywordLeft:
			value = TextUnderlinePosition.Left;
			return true;
		case TokenType.KeywordRight:
			value = TextUnderlinePosition.Right;
			return true;
		case TokenType.KeywordBelow:
			value = TextUnderlinePosition.Below;
			return true;
		case TokenType.KeywordAlphabetic:
			value = TextUnderlinePosition.Alphabetic;
			return true;
		// Any other token returns false with Auto as a placeholder, because the out parameter must
		// be assigned on every path.
		default:
			value = TextUnderlinePosition.Auto;
			return false;
		}
	}
}
