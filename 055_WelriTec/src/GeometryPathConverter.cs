/// <summary>
/// Builds a GDI+ GraphicsPath and a WPF PathGeometry side by side from the same visitor calls on
/// one path. BeginPath must run first, since every other call uses the two objects it creates; it
/// maps Winding to Nonzero and any other fill mode to EvenOdd. Each figure then gets BeginFigure,
/// AddLinePoints or AddBezierCurve, and EndFigure. On the WPF side, CurrentFigure reuses the last
/// figure while it has no segments, and currentPoint records the end of the latest segment.
/// </summary>
internal class GeometryPathConverter : PathVisitor
{
	private System.Drawing.Drawing2D.GraphicsPath graphicsPath;

	private System.Windows.Media.PathGeometry geometry;

	private WpfPointConverter converter = new WpfPointConverter();

	/// <summary>
	/// Set once a figure that has segments is closed, and never cleared in this class;
	/// CurrentFigure reads it to decide whether to append a fresh figure.
	/// </summary>
	private bool figureClosed;

	private System.Windows.Point currentPoint = default(System.Windows.Point);

	public override void BeginPath(IElement A_0)
	{
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(A_0.GetFillMode());
		geometry = new System.Windows.Media.PathGeometry
		{
			FillRule = ((A_0.GetFillMode() != System.Drawing.Drawing2D.FillMode.Winding) ? System.Windows.Media.FillRule.EvenOdd : System.Windows.Media.FillRule.Nonzero)
		};
	}

	public override void BeginFigure(IImageElement A_0)
	{
		graphicsPath.StartFigure();
		StartNewFigure();
	}

	public override void EndFigure(IImageElement A_0)
	{
		if (A_0.IsClosed())
		{
			graphicsPath.CloseFigure();
			CloseCurrentFigure();
		}
	}

	public override void EndPath(IElement A_0)
	{
	}

	public override void AddLinePoints(ILineElement A_0)
	{
		System.Drawing.PointF[] array = A_0.GetPoints().ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];
		if (array != null && array.Length > 1)
		{
			// If every point equals the first, the last point is moved half a unit along X so the
			// line gets a length, e.g. (3,4),(3,4) becomes (3,4),(3.5,4).
			bool flag = true;
			System.Drawing.PointF pointF = array[0];
			for (int i = 1; i < array.Length; i++)
			{
				if (pointF != array[i])
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				array[array.Length - 1] = new System.Drawing.PointF(pointF.X + 0.5f, pointF.Y);
			}
		}
		// Both outputs receive the same adjusted array, so they stay in step.
		graphicsPath.AddLines(array);
		AddLineSegments(Converter.ToPoints(array));
	}

	public override void AddBezierCurve(BezierCommand A_0)
	{
		graphicsPath.AddBezier(A_0.GetBezier().GetStartPoint(), A_0.GetBezier().GetFirstControlPoint(), A_0.GetBezier().GetSecondControlPoint(), A_0.GetBezier().GetEndPoint());
		AddBezierSegment(A_0.GetBezier().GetStartPoint().X, A_0.GetBezier().GetStartPoint().Y, A_0.GetBezier().GetFirstControlPoint().X, A_0.GetBezier().GetFirstControlPoint().Y, A_0.GetBezier().GetSecondControlPoint().X, A_0.GetBezier().GetSecondControlPoint().Y, A_0.GetBezier().GetEndPoint().X, A_0.GetBezier().GetEndPoint().Y);
	}

	private void CloseCurrentFigure()
	{
		System.Windows.Media.PathFigure pathFigure = CurrentFigure;
		// An empty figure is left open, so closing it has no effect on the WPF side.
		if (pathFigure.Segments.Count != 0)
		{
			pathFigure.IsClosed = true;
			figureClosed = true;
		}
	}

	private void StartNewFigure()
	{
		System.Windows.Media.PathFigure pathFigure = CurrentFigure;
		// The last figure is reused while it is empty, so repeated BeginFigure calls do not pile
		// up empty figures.
		if (pathFigure.Segments.Count != 0)
		{
			pathFigure = new System.Windows.Media.PathFigure();
			Geometry.Figures.Add(pathFigure);
		}
	}

	private void AddLineSegments(System.Windows.Point[] A_0)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException("points");
		}
		int num = A_0.Length;
		if (num == 0)
		{
			return;
		}
		System.Windows.Media.PathFigure pathFigure = CurrentFigure;
		// In an empty figure the first point becomes StartPoint and the rest become segments, so
		// three points give one start and two lines. Otherwise every point is appended, and the
		// first one draws a line from the previous end.
		if (pathFigure.Segments.Count == 0)
		{
			pathFigure.StartPoint = new System.Windows.Point(A_0[0].X, A_0[0].Y);
			for (int i = 1; i < num; i++)
			{
				System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new System.Windows.Point(A_0[i].X, A_0[i].Y), isStroked: true);
				pathFigure.Segments.Add(lineSegment);
				currentPoint = new System.Windows.Point(A_0[i].X, A_0[i].Y);
			}
			return;
		}
		int num2 = 0;
		while (num2 < num)
		{
			System.Windows.Media.LineSegment lineSegment2 = new System.Windows.Media.LineSegment(new System.Windows.Point(A_0[num2].X, A_0[num2].Y), isStroked: true);
			pathFigure.Segments.Add(lineSegment2);
			currentPoint = new System.Windows.Point(A_0[num2].X, A_0[num2].Y);
			num2++;
		}
	}

	private void AddBezierSegment(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5, double A_6, double A_7)
	{
		System.Windows.Media.PathFigure pathFigure = CurrentFigure;
		// A figure that already has segments gets a straight line to the curve's start. An empty
		// figure uses that start as its StartPoint.
		if (pathFigure.Segments.Count != 0)
		{
			System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new System.Windows.Point(A_0, A_1), isStroked: true);
			pathFigure.Segments.Add(lineSegment);
		}
		else
		{
			pathFigure.StartPoint = new System.Windows.Point(A_0, A_1);
		}
		System.Windows.Media.BezierSegment bezierSegment = new System.Windows.Media.BezierSegment(new System.Windows.Point(A_2, A_3), new System.Windows.Point(A_4, A_5), new System.Windows.Point(A_6, A_7), isStroked: true);
		pathFigure.Segments.Add(bezierSegment);
		currentPoint = new System.Windows.Point(A_6, A_7);
	}

	public System.Drawing.Drawing2D.GraphicsPath GraphicsPath
	{
		get
		{
			return graphicsPath;
		}
	}

	public System.Windows.Media.PathGeometry Geometry
	{
		get
		{
			return geometry;
		}
	}

	private WpfPointConverter Converter
	{
		get
		{
			// The field initializer already creates a converter, so a new one is made here only if
			// the field has been nulled.
			if (converter == null)
			{
				converter = new WpfPointConverter();
			}
			return converter;
		}
	}

	public System.Windows.Point CurrentPoint
	{
		get
		{
			return currentPoint;
		}
	}

	/// <summary>
	/// Changes only the recorded point and adds no segment.
	/// </summary>
	public void SetCurrentPoint(System.Windows.Point A_0)
	{
		currentPoint = A_0;
	}

	private System.Windows.Media.PathFigure CurrentFigure
	{
		get
		{
			// A new figure is appended when none exists, or when a figure has been closed and the
			// last figure is still empty. Otherwise the last figure is returned.
			int num = Geometry.Figures.Count;
			if (num == 0)
			{
				Geometry.Figures.Add(new System.Windows.Media.PathFigure());
				num++;
			}
			else if (figureClosed && Geometry.Figures[num - 1].Segments.Count == 0)
			{
				Geometry.Figures.Add(new System.Windows.Media.PathFigure());
				num++;
			}
			return Geometry.Figures[num - 1];
		}
	}
}
