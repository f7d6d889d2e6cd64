/*
 * Wraps a single token and forwards text and position queries to it. Line, Column and Offset each
 * read a different member of the one object that the token's ᜂ returns.
 */
using System.Diagnostics;
using LanvoDex.Actions;

[DebuggerDisplay("{token}")]
internal class CssTokenInfo
{
	private alc token;

	internal CssTokenInfo(alc token)
	{
		this.token = token;
	}

	internal alc Token()
	{
		return this.token;
	}

	public string Text()
	{
		return this.token.ᜁ();
	}

	public int Line()
	{
		return this.token.ᜂ().ᜃ();
	}

	public int Column()
	{
		return this.token.ᜂ().ᜁ();
	}

	public int Offset()
	{
		return this.token.ᜂ().ᜅ();
	}

	public override string ToString()
	{
		return string.Format(PdfNamedAction.b("", 1), this.Token());
	}
}
