/*
 * An interface for a layout text token that exposes its kind, its text and a break flag.
 */
using System.Web;
using System.Web.SessionState;

internal interface ITextToken
{
	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType Kind();

	string Text();

	bool IsBreak();
}
