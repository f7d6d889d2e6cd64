// Written from its callers (ShapeGeometry.5 BuildGeometry and its path setters, the geometry of a VML/Escher shape):
// the shape path holder they fill (the shape, its text rectangle, path segments and points, outer size), under
// the names of its rendering ShapeRenderer.5 (out: the full shape renderer, constructed by no built file), whose twin path
// builder ShapePathBuilder2 calls these same members. Delete this file if ShapeRenderer.5.cs is brought back.
using System.Drawing;

internal partial class ShapeRenderer
{
	private ShapeObject shape;

	private RectangleF bounds;

	private PathSegment[] segments;

	private PointF[] points;

	private SizeF outerSize;

	internal ShapeObject GetShape()
	{
		return this.shape;
	}

	internal void SetBounds(RectangleF value)
	{
		this.bounds = value;
	}

	internal void SetSegments(PathSegment[] value)
	{
		this.segments = value;
	}

	internal PointF[] GetPoints()
	{
		return this.points;
	}

	internal void SetPoints(PointF[] value)
	{
		this.points = value;
	}

	internal SizeF GetOuterSize()
	{
		return this.outerSize;
	}
}
