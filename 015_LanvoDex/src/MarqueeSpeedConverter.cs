/*
 * Maps MarqueeSpeed values to and from the keywords slow, normal and fast. TryParse lowercases the
 * text and throws ArgumentException on anything else rather than returning false. TryParseToken
 * switches on the reader's token type and returns false for any other type.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedConverter : sprᴊ<MarqueeSpeed>
{
	public override string ToText(MarqueeSpeed value)
	{
		// Values other than the three named members throw ArgumentException.
		return value switch
		{
			MarqueeSpeed.Slow => "slow", 
			MarqueeSpeed.Normal => "normal", 
			MarqueeSpeed.Fast => "fast", 
			_ => throw new ArgumentException("MarqueeSpeed"), 
		};
	}

	public override bool TryParse(string text, out MarqueeSpeed value)
	{
		switch (text.ToLower())
		{
		case "slow":
			value = MarqueeSpeed.Slow;
			return true;
		case "normal":
			value = MarqueeSpeed.Normal;
			return true;
		case "fast":
			value = MarqueeSpeed.Fast;
			return true;
		default:
			throw new ArgumentException("MarqueeSpeed");
		}
	}

	public override bool TryParseToken(TokenReader reader, out MarqueeSpeed value)
	{
		TokenType tokenType = reader.ᜅ();
		switch (tokenType)
		{
		case TokenType.KeywordNormal:
			value = MarqueeSpeed.Normal;
			return true;
		case TokenType.KeywordSlow:
			value = MarqueeSpeed.Slow;
			return true;
		case TokenType.KeywordFast:
			value = MarqueeSpeed.Fast;
			return true;
		// Slow is assigned only to satisfy the out parameter; it carries no meaning when false is
		// returned.
		default:
			value = MarqueeSpeed.Slow;
			return false;
		}
	}
}
