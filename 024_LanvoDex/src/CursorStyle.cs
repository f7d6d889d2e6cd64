/*
 * Holds a parsed CSS cursor value, either a CursorType keyword or a url, and turns it back into
 * text.
 */
using System.Text;

internal class CursorStyle : CssValue
{
	private readonly LanvoDex.General.Paper.Css.Model.CursorType cursor;

	/// <summary>
	/// Stays null for keyword cursors, since only the url constructor assigns it.
	/// </summary>
	private string url;

	internal CursorStyle(CssToken token, LanvoDex.General.Paper.Css.Model.CursorType cursor)
		: base(token)
	{
		this.cursor = cursor;
	}

	internal CursorStyle(CssToken token, string url)
		: base(token)
	{
		this.cursor = LanvoDex.General.Paper.Css.Model.CursorType.Url;
		this.url = url;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Url()
	{
		return this.url;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.CursorType Cursor()
	{
		return this.cursor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		LanvoDex.General.Paper.Css.Model.CursorType cursorType = this.Cursor();
		// Url cursors are written by inserting the url into a format string; every other kind uses
		// the text that the CursorType converter returns.
		if (cursorType == LanvoDex.General.Paper.Css.Model.CursorType.Url)
		{
			stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 13), this.Url());
		}
		else
		{
			stringBuilder.Append(Converters.wng<LanvoDex.General.Paper.Css.Model.CursorType>().__n4fc82b26aecb47d2868c4efb(this.Cursor()));
		}
		return stringBuilder.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static CursorStyle CreateAuto()
	{
		// Builds an Auto keyword cursor tied to the token returned by CssToken.yjs.
		return new CursorStyle(CssToken.yjs(), LanvoDex.General.Paper.Css.Model.CursorType.Auto);
	}
}
