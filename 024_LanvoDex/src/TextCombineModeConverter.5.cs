/*
 * Maps TextCombineMode values to and from the keywords none, auto, digits 2 and digits 4, and from
 * keyword token types. The two TryParse overloads differ on unknown input: the string form throws,
 * and the token form returns false with Auto.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextCombineModeConverter:KeywordParserBase<TextCombineMode>
{
	/// <summary>
	/// 得到值的字符
	/// </summary>
	/// <param name="value">值</param>
	/// <returns>值的字符</returns>
	public override string ToKeyword( TextCombineMode value )
	{
		switch( value )
		{
			case TextCombineMode.NoCompress:
				return "none";
			case TextCombineMode.UseGlyphs:
				// The numbered modes are written as two words: UseGlyphs is digits 4 and Compress
				// is digits 2, matching the string TryParse below.
				return "digits 4";
			case TextCombineMode.Auto:	
				return "auto";
			case TextCombineMode.Compress:
				return "digits 2";
			default:
				throw new System.ArgumentException("value");
		}
	}
	/// <summary>
	/// 尝试Token的字符转为值
	/// </summary>
	/// <param name="name">值的字符</param>
	/// <param name="value">值</param>
	/// <returns>是否成功</returns>
	public override bool TryParse( string name, out TextCombineMode value )
	{
		string lowerName;
		// Lowercasing makes the match case-insensitive, but the spacing must be exact, so digits 2
		// written with two spaces matches nothing and throws.
		lowerName=name.ToLower();
		if (lowerName == "auto")
		{
			value=TextCombineMode.Auto;
			return true;
		}
		if (lowerName == "digits 2")
		{
			value=TextCombineMode.Compress;
			return true;
		}
		if (lowerName == "digits 4")
		{
			value=TextCombineMode.UseGlyphs;
			return true;
		}
		if (lowerName == "none")
		{
			value=TextCombineMode.NoCompress;
			return true;
		}
		throw new System.ArgumentException("name");
	}
	/// <summary>
	/// 尝试Token的值
	/// </summary>
	/// <param name="token">程序Token</param>
	/// <param name="value">值</param>
	/// <returns>是否成功</returns>
	public override bool TryParse( CssTerm token, out TextCombineMode value )
	{
		TokenType tokenType;
		// Only the token's type decides the result, and four token types are recognised.
		tokenType=token.ykk();
		if( tokenType == TokenType.KeywordAuto )
		{
			value=TextCombineMode.Auto;
			return true;
		}
		switch( tokenType )
		{
			case TokenType.KeywordCompress:
				value=TextCombineMode.Compress;
				return true;
			case TokenType.KeywordUseGlyphs:
				value=TextCombineMode.UseGlyphs;
				return true;
			case TokenType.KeywordNoCompress:
				value=TextCombineMode.NoCompress;
				return true;
		}
		// A failed match must still set the out value, so Auto comes back together with false.
		value=TextCombineMode.Auto;
		return false;
	}
}
