/// <summary>
/// Turns geometry visitor callbacks into a GDI+ GraphicsPath. BeginGeometry creates the path with
/// the geometry's fill mode, so it must run before the other callbacks; each figure starts a new
/// subpath that is closed only if the figure is closed. Point runs become connected lines, curve
/// segments become cubic Béziers, and Path returns the result.
/// </summary>
internal class GraphicsPathBuilder : GeometrySink
{
	private System.Drawing.Drawing2D.GraphicsPath path;

	public override void BeginGeometry(Geometry geometry)
	{
		path = new System.Drawing.Drawing2D.GraphicsPath(geometry.FillMode());
	}

	public override void BeginFigure(Figure figure)
	{
		path.StartFigure();
	}

	public override void EndFigure(Figure figure)
	{
		if (figure.IsClosed())
		{
			path.CloseFigure();
		}
	}

	public override void EndGeometry(Geometry geometry)
	{
	}

	public override void VisitPoints(PointSequence points)
	{
		System.Drawing.PointF[] array = points.Points().ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];
		if (array != null && array.Length > 1)
		{
			bool allSame = true;
			System.Drawing.PointF first = array[0];
			for (int i = 1; i < array.Length; i++)
			{
				if (first != array[i])
				{
					allSame = false;
					break;
				}
			}
			// When every point is the same, the last one moves 0.5 along X, so (3,4),(3,4) becomes
			// (3,4),(3.5,4) and the run has nonzero length.
			if (allSame)
			{
				array[array.Length - 1] = new System.Drawing.PointF(first.X + 0.5f, first.Y);
			}
		}
		path.AddLines(array);
	}

	public override void VisitCurve(CurveSegment curve)
	{
		path.AddBezier(curve.Curve().Start(), curve.Curve().FirstControl(), curve.Curve().SecondControl(), curve.Curve().End());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Drawing2D.GraphicsPath Path()
	{
		return path;
	}

	public GraphicsPathBuilder()
	{
	}
}
