/*
 * Holds one CSS keyword value that is none, all or a plain identifier, chosen by the token type in
 * the constructor or by the factory methods. BuildValue renders the keyword text, or the
 * identifier wrapped in single quotes.
 */
using System.Text;
using LanvoDex;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

internal class CssKeywordValue : CssValueNode
{
	private bool isNone;
	private bool isAll;
	private string identValue;

	/// <summary>
	/// Used only by the factories, which set the fields after building from CssToken.zcy().
	/// </summary>
	private CssKeywordValue()
		:base(CssToken.zcy())
	{
	}

	internal CssKeywordValue(CssToken token)
		:base(token)
	{
		switch (token.zcw())
		{
			case TokenType.Ident:
			{
				identValue = token.zcv();
				break;
			}
			case TokenType.KeywordNone:
			{
				isNone = true;
				break;
			}
			case TokenType.KeywordAll:
			{
				isAll = true;
				break;
			}
			default:
			{
				// Any token type other than Ident, KeywordNone or KeywordAll is rejected.
				throw new ParseException2(token);
			}
		}
	}

	protected override string BuildValue()
	{
		var builder = new StringBuilder();
		// None is checked before All, so a value with both flags set renders as none.
		if (IsNone())
		{
			builder.Append(Keywords.None);
		}
		else if (IsAll())
		{
			builder.Append(Keywords.All);
		}
		else
		{
			// Example: the identifier bold renders as 'bold'.
			builder.AppendFormat("'{0}'", identValue);
		}
		return builder.ToString();
	}

	internal static CssKeywordValue None()
	{
		return new CssKeywordValue
		{
			isNone = true
		};
	}

	internal static CssKeywordValue All()
	{
		return new CssKeywordValue
		{
			isAll = true
		};
	}

	/// <summary>
	/// Both flags stay false, so this value renders through the identifier branch.
	/// </summary>
	internal static CssKeywordValue Empty()
	{
		return new CssKeywordValue
		{
			isNone = false,
			identValue = ""
		};
	}

	public bool IsNone()
	{
		return isNone;
	}

	public bool IsAll()
	{
		return isAll;
	}

	public string IdentValue()
	{
		return identValue;
	}
}
