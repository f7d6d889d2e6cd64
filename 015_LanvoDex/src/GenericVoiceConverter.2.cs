/*
 * Maps GenericVoice values to and from the CSS keywords male, female and child. ToText and
 * TryParse work on strings, and TryParseToken works on reader tokens. An unknown string makes
 * TryParse throw, and an unknown token makes TryParseToken return false.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GenericVoiceConverter : sprᴊ<GenericVoice>
{
	public override string ToText(GenericVoice value)
	{
		return value switch
		{
			GenericVoice.Male => "male", 
			GenericVoice.Female => "female", 
			GenericVoice.Child => "child", 
			_ => throw new ArgumentException("GenericVoice"), 
		};
	}

	public override bool TryParse(string text, out GenericVoice value)
	{
		// Matching is on the lowercased text, so "Child" becomes Child; a null text throws
		// NullReferenceException.
		switch (text.ToLower())
		{
		case "child":
			value = GenericVoice.Child;
			return true;
		case "male":
			value = GenericVoice.Male;
			return true;
		case "female":
			value = GenericVoice.Female;
			return true;
		default:
			throw new ArgumentException("GenericVoice");
		}
	}

	public override bool TryParseToken(TokenReader reader, out GenericVoice value)
	{
		TokenType tokenType = reader.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordMale:
			value = GenericVoice.Male;
			return true;
		case TokenType.KeywordFemale:
			value = GenericVoice.Female;
			return true;
		case TokenType.KeywordChild:
			value = GenericVoice.Child;
			return true;
		// Male is only a placeholder for the out parameter when the result is false.
		default:
			value = GenericVoice.Male;
			return false;
		}
	}
}
