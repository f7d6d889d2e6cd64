using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

///<summary>
/// <para>This property indicates which sides of an element's box(es) may not be 
/// adjacent to an earlier floating box.</para>
/// <para>The clear property only has an effect on the horizontal placement of this element.</para>
/// <para>The values have the following meanings:</para>
/// <para><list type="table">
/// <item><term>none</term><description>Allows items to float freely on any side. No line box clearance is created.</description></item>
/// <item><term>left</term><description>The element's top margin edge is moved down if necessary to (just) clear earlier boxes floating to the left. </description></item>
/// <item><term>right</term><description>Same, with right replacing left.</description></item>
/// <item><term>both</term><description>The element's top margin edge is moved down if necessary to clear earlier boxes floating on both sides.</description></item>
/// </list></para>
/// </summary>
internal class ClearKeywordConverter : CssValueConverter<ClearType>
{
	public override string ToCssKeyword(ClearType value)
	{
		switch(value)
		{
			case ClearType.None:
				return "";
			case ClearType.Left:
				return "";
			case ClearType.Right:
				return "";
			case ClearType.Both:
				return "";
			default:
				throw new ArgumentException("");
		}
	}
	
	public override bool TryParse(string cssstr, out ClearType result)
	{
		string keyword = cssstr.ToLower();
		if(keyword == "")
		{
			result = ClearType.Both;
			return true;
		}
		if(keyword == "")
		{
			result = ClearType.Left;
			return true;
		}
		if(keyword == "")
		{
			result = ClearType.None;
			return true;
		}
		if(keyword == "")
		{
			result = ClearType.Right;
			return true;
		}
		throw new ArgumentException("");
	}
	
	public override bool TryParse(CssTokenReader tok, out ClearType result)
	{
		switch(tok.GetTokenType())
		{
			case TokenType.KeywordNone:
				result = ClearType.None;
				return true;
			case TokenType.KeywordLeft:
				result = ClearType.Left;
				return true;
			case TokenType.KeywordRight:
				result = ClearType.Right;
				return true;
			case TokenType.KeywordBoth:
				result = ClearType.Both;
				return true;
			default:
				result = ClearType.Left;
				return false;
		}
	}
}
