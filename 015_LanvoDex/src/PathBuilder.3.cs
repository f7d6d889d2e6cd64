/// <summary>
/// Builds a ShapePath by turning move, line, cubic Bezier and arc commands into geometry segments.
/// Each segment is appended to the path's segment list and tagged with the current figure. The
/// constructor sets the path resolution to 1000 and starts a fresh figure. EndFigure adds that
/// figure to the path's figures and then clears it, so a second EndFigure adds nothing, and later
/// segments are tagged with a null figure. Arc segments keep only the two radii. Segment lists are
/// appended either as the same objects or as clones shifted by an offset.
/// </summary>
internal class PathBuilder
{
	private GeometryFigure figure;

	private ShapePath path;

	public PathBuilder(ShapePath path)
	{
		figure = new GeometryFigure();
		this.path = path;
		path.SetResolution(1000);
	}

	public ShapePath Path
	{
		get
		{
			return path;
		}
	}

	public void SetSize(double width, double height)
	{
		path.SetWidth(width);
		path.SetHeight(height);
	}

	public void SetOrigin(double x, double y)
	{
		path.SetX(x);
		path.SetY(y);
	}

	public void EndFigure()
	{
		if (figure != null)
		{
			path.GetFigures().Add(figure);
		}
		figure = null;
	}

	public void Add(MoveToCommand command)
	{
		GeometrySegment segment = new MoveToSegment(command.GetX(), command.GetY());
		segment.SetFigure(figure);
		path.GetGeometry().GetSegments().Add(segment);
	}

	public void Add(LineToCommand command)
	{
		GeometrySegment segment = new LineToSegment(command.GetX(), command.GetY());
		segment.SetFigure(figure);
		path.GetGeometry().GetSegments().Add(segment);
	}

	public void Add(CubicBezierCommand command)
	{
		GeometrySegment segment = new CubicBezierSegment(command.GetX1(), command.GetY1(), command.GetX2(), command.GetY2(), command.GetX3(), command.GetY3());
		segment.SetFigure(figure);
		path.GetGeometry().GetSegments().Add(segment);
	}

	public void Add(ArcCommand command)
	{
		GeometrySegment segment = new ArcToSegment(command.GetRadiusX(), command.GetRadiusY());
		segment.SetFigure(figure);
		path.GetGeometry().GetSegments().Add(segment);
	}

	internal void Add(SegmentList segments)
	{
		foreach (GeometrySegment item in segments.GetSegments())
		{
			path.GetGeometry().GetSegments().Add(item);
		}
	}

	internal void Add(SegmentList segments, double offsetX, double offsetY)
	{
		foreach (GeometrySegment item in segments.GetSegments())
		{
			GeometrySegment segment = item.Clone();
			segment.Offset(offsetX, offsetY);
			path.GetGeometry().GetSegments().Add(segment);
		}
	}
}
