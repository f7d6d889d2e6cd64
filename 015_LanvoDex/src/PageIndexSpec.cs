/*
 * Holds a page index parsed from one token as either the initial keyword, the last keyword, or an
 * integer. The parameterless constructor and CreateDefault produce a spec that means the last
 * page, and RenderText renders whichever of the three cases is set.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class PageIndexSpec : CssValueNode
{
	private bool isInitial;

	private bool isLast;

	private int number;

	protected override string RenderText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (isInitial)
		{
			stringBuilder.Append("");
		}
		else if (isLast)
		{
			stringBuilder.Append(" ");
		}
		else
		{
			stringBuilder.Append(number);
		}
		return stringBuilder.ToString();
	}

	internal static PageIndexSpec CreateDefault()
	{
		return new PageIndexSpec();
	}

	public bool IsInitial()
	{
		return isInitial;
	}

	public bool IsLast()
	{
		return isLast;
	}

	public int Number()
	{
		return number;
	}

	internal PageIndexSpec()
		: base(CssToken.CreateEmpty())
	{
		// An empty token carries no number, so the default is marked as last; CreateDefault
		// depends on this.
		isLast = true;
	}

	internal PageIndexSpec(CssToken token)
		: base(token)
	{
		if (token.Type() == TokenType.KeywordInitial)
		{
			isInitial = true;
			return;
		}
		if (token.Type() == TokenType.KeywordLast)
		{
			isLast = true;
			return;
		}
		// Any other token is parsed as a length and cast to int, which truncates toward zero, so a
		// parsed 2.7 gives 2.
		number = (int)new CssLengthParser(true).Parse(token).ToNumber();
	}
}
