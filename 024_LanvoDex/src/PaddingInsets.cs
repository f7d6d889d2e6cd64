/*
 * A value type of four integer insets, declared in top, right, bottom, left order.
 */
using System.Web;
using System.Web.SessionState;

internal struct PaddingInsets
{
	public int Top;

	public int Right;

	public int Bottom;

	public int Left;
}
