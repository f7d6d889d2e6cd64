/*
 * Maps the speak property between the Speak enum, its keyword text and lexer tokens. Only None,
 * Normal and SpellOut are handled, and spell-out is written as a literal string in both
 * directions.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakParser : EnumParserBase<Speak>
{
	public override string ToText(Speak value)
	{
		switch (value)
		{
		case Speak.None:
			return CssConstants.None;
		case Speak.Normal:
			return CssConstants.Normal;
		case Speak.SpellOut:
			return "spell-out";
		default:
			throw new System.ArgumentException("value");
		}
	}

	public override bool TryParseToken(TokenReader source, out Speak value)
	{
		switch (source.GetTokenType())
		{
		case TokenType.KeywordNone:
			value = Speak.None;
			return true;
		case TokenType.KeywordNormal:
			value = Speak.Normal;
			return true;
		case TokenType.KeywordSpellOut:
			value = Speak.SpellOut;
			return true;
		}
		// Any other token returns false, with None as a placeholder value.
		value = Speak.None;
		return false;
	}

	public override bool TryParse(string source, out Speak value)
	{
		// The input is lowercased first, so "Spell-Out" matches the spell-out case. Unknown text
		// throws rather than returning false.
		switch (source.ToLower())
		{
		case CssConstants.None:
			value = Speak.None;
			return true;
		case CssConstants.Normal:
			value = Speak.Normal;
			return true;
		case "spell-out":
			value = Speak.SpellOut;
			return true;
		default:
			throw new System.ArgumentException("source");
		}
	}
}
