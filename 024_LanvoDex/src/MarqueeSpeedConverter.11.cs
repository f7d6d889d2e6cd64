/*
 * Maps marquee speed keywords to the MarqueeSpeed values slow, normal and fast and back, from
 * either tokens or strings.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Converter for marquee speed values.
/// </summary>
internal class MarqueeSpeedConverter : KeywordConverter<MarqueeSpeed>
{
	public override bool TryParse(ComponentValue token, out MarqueeSpeed result)
	{
		switch (token.GetTokenType())
		{
			case TokenType.KeywordNormal:
				result = MarqueeSpeed.Normal;
				return true;
			case TokenType.KeywordSlow:
				result = MarqueeSpeed.Slow;
				return true;
			case TokenType.KeywordFast:
				result = MarqueeSpeed.Fast;
				return true;
			default:
				// An unmatched token returns false and sets Slow as the result.
				result = MarqueeSpeed.Slow;
				return false;
		}
	}

	public override string UnParse(MarqueeSpeed value)
	{
		switch (value)
		{
			case MarqueeSpeed.Slow:
				return "slow";
			case MarqueeSpeed.Normal:
				return "normal";
			case MarqueeSpeed.Fast:
				return "fast";
		}
		// Reached only for a value that is not one of the three named members.
		throw new ArgumentException("Invalid marquee speed value.");
	}


	public override bool TryParse(string value, out MarqueeSpeed result)
	{
		var lower = default(string);
		// Matching ignores case because the input is lowercased first. An unknown string throws
		// instead of returning false.
		if ((lower = value.ToLower()) != null)
		{
			switch (lower)
			{
				case "slow":
					result = MarqueeSpeed.Slow;
					return true;
				case "normal":
					result = MarqueeSpeed.Normal;
					return true;
				case "fast":
					result = MarqueeSpeed.Fast;
					return true;
			}
		}
		throw new ArgumentException("Invalid marquee speed value.");
	}
}
