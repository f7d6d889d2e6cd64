/*
 * Converts MarqueeSpeed values to and from the keywords slow, normal and fast. It can read a
 * token's type or read text, which is lowercased before matching.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeSpeedValueParser : ValueParser2<MarqueeSpeed> {
	public override String Serialize(MarqueeSpeed value) {
		switch (value) {
			case MarqueeSpeed.Slow:
				return "slow";
			case MarqueeSpeed.Normal:
				return "normal";
			case MarqueeSpeed.Fast:
				return "fast";
			default:
				// Any enum value other than the three speeds throws.
				throw new ArgumentException("slow|normal|fast");
		}
	}

	public override Boolean TryParse(ComponentValue2 token, out MarqueeSpeed result) {
		switch (token.GetTokenType()) {
			case TokenType.KeywordNormal:
				result = MarqueeSpeed.Normal;
				break;
			case TokenType.KeywordSlow:
				result = MarqueeSpeed.Slow;
				break;
			case TokenType.KeywordFast:
				result = MarqueeSpeed.Fast;
				break;
			default:
				// An unrecognised token type returns false, with Slow as the placeholder result.
				result = MarqueeSpeed.Slow;
				return false;
		}
		return true;
	}

	public override Boolean TryParse(String text, out MarqueeSpeed result) {
		switch (text.ToLower()) {
			case "normal":
				result = MarqueeSpeed.Normal;
				break;
			case "slow":
				result = MarqueeSpeed.Slow;
				break;
			case "fast":
				result = MarqueeSpeed.Fast;
				break;
			default:
				// Unknown text throws instead of returning false, so this overload never returns
				// false.
				throw new ArgumentException("slow|normal|fast");
		}
		return true;
	}
}
