/*
 * Converts UnicodeBidi values to and from keyword text. Format returns strings from
 * PdfNamedAction.b, TryParse compares lowercased text with such strings, and TryParseToken maps
 * the token type from reader.ᜅ() to a value, each method working alone.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class UnicodeBidiConverter : KeywordConverter<UnicodeBidi> {

	public override string Format(UnicodeBidi value) {
		int key = 10;
		switch (value) {
		case UnicodeBidi.Normal:
			return PdfNamedAction.b("", key);
		case UnicodeBidi.Embed:
			return PdfNamedAction.b("", key);
		case UnicodeBidi.BidiOverride:
			return PdfNamedAction.b("", key);
		default:
			// Only an enum value outside Normal, Embed and BidiOverride reaches this throw.
			throw new ArgumentException(PdfNamedAction.b("", key));
		}
	}

	public override bool TryParseToken(TokenReader reader, out UnicodeBidi value) {
		switch (reader.ᜅ()) {
		case TokenType.KeywordNormal:
			value = UnicodeBidi.Normal;
			return true;
		case TokenType.KeywordEmbed:
			value = UnicodeBidi.Embed;
			return true;
		case TokenType.KeywordBidiOverride:
			value = UnicodeBidi.BidiOverride;
			return true;
		// An unrecognised token returns false and leaves Normal in the out parameter as a
		// placeholder.
		default:
			value = UnicodeBidi.Normal;
			return false;
		}
	}

	public override bool TryParse(string text, out UnicodeBidi value) {
		int key = 8;
		// Lowercasing depends on the current culture, and a null text throws here.
		string lower = text.ToLower();
		if (lower == PdfNamedAction.b("", key)) {
			value = UnicodeBidi.Normal;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = UnicodeBidi.Embed;
			return true;
		}
		if (lower == PdfNamedAction.b("", key)) {
			value = UnicodeBidi.BidiOverride;
			return true;
		}
		// Unmatched text throws ArgumentException, so this method returns only true or throws.
		throw new ArgumentException(PdfNamedAction.b("", key));
	}
}
