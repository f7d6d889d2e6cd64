/*
 * Maps LineStackingStrategy values to and from their four CSS keyword spellings, and from keyword
 * token types. ToKeyword and the string TryParse are inverses over the four names, while the token
 * TryParse looks at the token's type rather than its text. The two TryParse overloads differ on
 * unknown input: the token form returns false with InlineLineHeight, and the string form throws.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingStrategyConverter:KeywordParserBase<LineStackingStrategy>
{
	/// <summary>
	/// 得到值的字符
	/// </summary>
	/// <param name="value">值</param>
	/// <returns>值的字符</returns>
	public override string ToKeyword( LineStackingStrategy value )
	{
		switch( value )
		{
			case LineStackingStrategy.InlineLineHeight:
				return "inline-line-height";
			case LineStackingStrategy.BlockLineHeight:
				return "block-line-height";
			case LineStackingStrategy.MaxHeight:
				return "max-height";
			case LineStackingStrategy.GridHeight:
				return "grid-height";
			default:
				// Any value outside the four named members, such as a cast integer, throws.
				throw new System.ArgumentException("value");
		}
	}
	/// <summary>
	/// 尝试Token的值
	/// </summary>
	/// <param name="token">程序Token</param>
	/// <param name="value">值</param>
	/// <returns>是否成功</returns>
	public override bool TryParse( CssTerm token, out LineStackingStrategy value )
	{
		switch (token.ykk())
		{
			case TokenType.KeywordInlineLineHeight:
				value=LineStackingStrategy.InlineLineHeight;
				return true;
			case TokenType.KeywordBlockLineHeight:
				value=LineStackingStrategy.BlockLineHeight;
				return true;
			case TokenType.KeywordMaxHeight:
				value=LineStackingStrategy.MaxHeight;
				return true;
			case TokenType.KeywordGridHeight:
				value=LineStackingStrategy.GridHeight;
				return true;
		}
		// The out value must be set on every path, so a failed match still yields
		// InlineLineHeight. Callers must check the return value.
		value=LineStackingStrategy.InlineLineHeight;
		return false;
	}
	/// <summary>
	/// 尝试Token的字符转为值
	/// </summary>
	/// <param name="name">值的字符</param>
	/// <param name="value">值</param>
	/// <returns>是否成功</returns>
	public override bool TryParse( string name, out LineStackingStrategy value )
	{
		string lowerName;
		// ToLower uses the current culture and makes matching case-insensitive, so MAX-HEIGHT
		// matches like max-height.
		lowerName=name.ToLower();
		if (lowerName=="inline-line-height")
		{
			value=LineStackingStrategy.InlineLineHeight;
			return true;
		}
		if (lowerName=="block-line-height")
		{
			value=LineStackingStrategy.BlockLineHeight;
			return true;
		}
		if (lowerName=="max-height")
		{
			value=LineStackingStrategy.MaxHeight;
			return true;
		}
		if (lowerName=="grid-height")
		{
			value=LineStackingStrategy.GridHeight;
			return true;
		}
		// An unknown name throws instead of returning false, so this overload never returns false.
		throw new System.ArgumentException("name");
	}
}
