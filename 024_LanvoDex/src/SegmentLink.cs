/*
 * A value type that holds a bounding rectangle with a start and an end packed point.
 */
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.SessionState;

internal struct SegmentLink
{
	public IntRect2 Bounds;

	public PackedPoint Start;

	public PackedPoint End;
}
