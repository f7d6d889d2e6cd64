/*
 * Wraps a Token and exposes its raw text and its origin's start index, end index and kind through
 * read-only properties.
 */
using System.Diagnostics;
using LanvoDex;

[DebuggerDisplay("{token}")]
internal class TokenHandle
{
	private Token _token;

	internal TokenHandle(Token token)
	{
		_token = token;
	}

	internal Token Token
	{
		get
		{
			return _token;
		}
	}

	public string Text
	{
		get
		{
			return _token.RawValue;
		}
	}

	public int StartIndex
	{
		get
		{
			return _token.Origin.StartIndex;
		}
	}

	public int EndIndex
	{
		get
		{
			return _token.Origin.EndIndex;
		}
	}

	public int Kind
	{
		get
		{
			return _token.Origin.Kind;
		}
	}

	public override string ToString()
	{
		// Formats the wrapped Token with the format string returned by PdfNamedAction.b.
		int num = 6;
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), Token);
	}
}
