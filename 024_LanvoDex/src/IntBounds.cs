/*
 * A value type made of four integer edges, whose fields are visible only within the assembly.
 */
using System.Web;
using System.Web.SessionState;
using System.Xml.Xsl;

internal struct IntBounds
{
	internal int Left;

	internal int Top;

	internal int Right;

	internal int Bottom;
}
