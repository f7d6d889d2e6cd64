using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This converter takes MarqueeSpeed text and feeds back a MarqueeSpeed 
/// instance.
/// </summary>
internal class MarqueeSpeedConverter : ConverterBase<MarqueeSpeed>
{
	/// <summary>
	/// Converts the specified value to camel case representation.
	/// </summary>
	/// <param name="value">The MarqueeSpeed.</param>
	/// <returns>
	/// The camel case string.
	/// </returns>
	public override string Convert(MarqueeSpeed value)
	{
		// These are the same lowercase keywords that TryParse accepts, so Convert and TryParse
		// round-trip.
		switch(value)
		{
			case MarqueeSpeed.Slow:
				return "slow";
			case MarqueeSpeed.Normal:
				return "normal";
			case MarqueeSpeed.Fast:
				return "fast";
			default:
				throw new ArgumentException("value");
		}
	}

	/// <summary>
	/// Tries to convert the specified term.
	/// </summary>
	/// <param name="token">The MarqueeSpeed token.</param>
	/// <param name="result">The result.</param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool TryParse(CssToken token, out MarqueeSpeed result)
	{
		switch(token.GetTokenType())
		{
			case TokenType.KeywordSlow:
				result = MarqueeSpeed.Slow;
				return true;
			case TokenType.KeywordFast:
				result = MarqueeSpeed.Fast;
				return true;
			case TokenType.KeywordNormal:
				result = MarqueeSpeed.Normal;
				return true;
			default:
				// Slow is only a placeholder for the out value on failure.
				result = MarqueeSpeed.Slow;
				return false;
		}
	}

	/// <summary>
	/// Tries to parse the specified value.
	/// </summary>
	/// <param name="input">The MarqueeSpeed.</param>
	/// <param name="result">The result.</param>
	/// <returns>
	/// True on success; an unknown value throws an <see cref="ArgumentException"/>.
	/// </returns>
	public override bool TryParse(string input, out MarqueeSpeed result)
	{
		// Matching ignores case. An unknown string throws an ArgumentException that names "token",
		// not this parameter.
		switch (input.ToLower())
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
			default:
				throw new ArgumentException("token");
		}
	}
}
