/*
 * A value type of three signed 16-bit components named X, Y and Z.
 */
using System.Web;
using System.Web.SessionState;

internal struct ShortTriple
{
	public short X;

	public short Y;

	public short Z;
}
