/*
 * Converts the GenericVoice enum to and from text. Format returns a keyword for each value, and
 * the token TryParse maps a token Kind. The string TryParse compares the lowercased input directly
 * against three StringConst fields, with no lookup table.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class GenericVoiceConverter : ValueParser2<GenericVoice> {
	/// <summary>
	/// Get string from given enum value.
	/// </summary>
	public override string Format(GenericVoice value) {
		switch (value) {
			case GenericVoice.Male:
				return util.TXT("male");
			case GenericVoice.Female:
				return util.TXT("female");
			case GenericVoice.Child:
				return util.TXT("child");
		}

		// A value outside Male, Female and Child throws here.
		throw new ArgumentException(util.TXT("unknown value"));
	}

	/// <summary>
	/// Parse an enum value from token type
	/// </summary>
	public override bool TryParse(Token end, out GenericVoice value) {
		TokenType tokenType = end.Kind;
		switch (tokenType) {
			case TokenType.KeywordMale:
				value = GenericVoice.Male;
				return true;
			case TokenType.KeywordFemale:
				value = GenericVoice.Female;
				return true;
			case TokenType.KeywordChild:
				value = GenericVoice.Child;
				return true;
		}

		// Male is set only to satisfy the out parameter; callers must check the false return.
		value = GenericVoice.Male;
		return false;
	}

	/// <summary>
	/// Convert string.
	/// </summary>
	public override bool TryParse(string value, out GenericVoice result) {
		string text = value.ToLower();
		if (text != null) {
			// Child is tested first, then Female, then Male; the three comparisons are exact
			// string equality on the lowercased input.
			if (text == StringConst.attrValueChild) {
				result = GenericVoice.Child;
				return true;
			}

			if (text == StringConst.attrValueFemale) {
				result = GenericVoice.Female;
				return true;
			}

			if (text == StringConst.attrValueMale) {
				result = GenericVoice.Male;
				return true;
			}
		}

		// Input matching none of the three strings throws rather than returning false.
		throw new ArgumentException(util.TXT("internal error"));
	}
}
