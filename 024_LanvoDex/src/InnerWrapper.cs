/*
 * A struct with a single field that wraps a packed point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.SessionState;

internal struct InnerWrapper
{
	public PackedPoint Point;
}
