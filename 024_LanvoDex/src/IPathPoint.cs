/*
 * Describes a path point: its coordinates as a PointF and as doubles, its direction, whether it is
 * closed, a point derived from an ActionArgument, moving to new coordinates, and its segment pen.
 */
using System.Drawing;

internal interface IPathPoint
{
	[System.Runtime.CompilerServices.SpecialName]
	PointF GetPoint();

	[System.Runtime.CompilerServices.SpecialName]
	NumberFormat3 GetDirection();

	[System.Runtime.CompilerServices.SpecialName]
	double GetX();

	[System.Runtime.CompilerServices.SpecialName]
	double GetY();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsClosed();

	PointF GetPoint(ActionArgument argument);

	void MoveTo(double x, double y);

	Pen2 GetSegment();
}
