/*
 * Reads a single-token pitch value and builds a PitchValue from it. The token must be one of the
 * five named levels or a frequency in Hz or kHz.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchParser: TypedProperty<PitchValue> {
	internal PitchParser(TokenReader name, IList<TokenReader> tokens):
		base(PropertyType.Pitch, name, tokens) {
	}
	
	private PitchParser() {	}

	internal PitchParser(PitchValue value):
		base(PropertyType.Pitch, value) {}

	internal override PitchValue Header(IList<TokenReader> tokens) {
		var reader = new ValueParser2(GetNameToken(), tokens);
		var type = reader.GetSingleToken().GetTokenType();

		// Matching one of the five keyword types is not enough on its own: the enum parser must
		// also map the token, or the keyword is rejected.
		if (type == TokenType.KeywordXLow || type == TokenType.KeywordLow || type == TokenType.KeywordMedium || type == TokenType.KeywordHigh || type == TokenType.KeywordXHigh) {
			Pitch pitch;
			if (new EnumValueParser<Pitch>().TryParse(reader.GetSingleToken(), out pitch)) {
				return new PitchValue(reader.GetSingleToken(), pitch);
			}
			throw new CssParseException(reader.GetSingleToken());
		}

		// Any other token must parse as a length. A Hz or kHz unit is accepted as it is, while any
		// other unit, or a token that is not a length, throws at that token.
		LengthValue frequency;
		if (new LengthParser().TryParse(reader.GetSingleToken(), out frequency)) {
			if (frequency.GetUnit() == CssUnitType.Hz) {
				return new PitchValue(reader.GetSingleToken(), frequency);
			}
			if (frequency.GetUnit() != CssUnitType.Khz) {
				throw new CssParseException(reader.GetSingleToken());
			}
			return new PitchValue(reader.GetSingleToken(), frequency);
		}

		throw new CssParseException(reader.GetSingleToken());
	}

	protected override TypedProperty<PitchValue> CreateEmpty() {
		return new PitchParser();
	}

	/// <summary>
	/// Builds an instance that holds PitchValue's default, unlike CreateEmpty, which uses the
	/// parameterless constructor.
	/// </summary>
	static public PitchParser Create() {
		return new PitchParser(PitchValue.CreateDefault());
	}
}
