/// <summary>
/// Builds a BrushedPath of figures from drawing commands while tracking a current point that each
/// segment starts from and then moves to. Every segment goes through AddNode, which opens a figure
/// when none is open. LineTo and AddRectangle add point-list nodes, while the curve and
/// line-segment methods add BezierSegment nodes.
/// </summary>
internal class PathBuilder : sprὠ
{
	private System.Drawing.PointF currentPoint;
	private sprὕ currentFigure;
	private BrushedPath path;

	public PathBuilder()
	{
		path = new BrushedPath();
	}

	public PathBuilder(float x, float y)
		: this()
	{
		currentPoint = new System.Drawing.PointF(x, y);
	}

	private PathBuilder(BrushedPath source, float x, float y)
	{
		path = source;
		currentPoint = new System.Drawing.PointF(x, y);
	}

	/// <summary>
	/// The figure is created and added to the path only when its first node arrives, so this never
	/// adds an empty figure.
	/// </summary>
	private void AddNode(ContentNode node)
	{
		if (currentFigure == null)
		{
			currentFigure = new sprὕ();
			path.ᜁ(currentFigure);
		}
		currentFigure.ᜁ(node);
	}

	public object Path
	{
		get { return path; }
		set { path = value as BrushedPath; }
	}

	public void ApplyGeometry(AffineTransform transform)
	{
		if (transform == null)
		{
			return;
		}
		path.ᜁ(azm.ᜀ(transform));
	}

	public void CloseFigure()
	{
		Trace(LanvoDex.Actions.PdfNamedAction.b("", 2));
		if (currentFigure != null)
		{
			currentFigure.ᜀ(true);
			// The current point is kept, so the next figure starts where this one ended.
			currentFigure = null;
		}
	}

	public sprὠ CreateCopy()
	{
		// The copy has no open figure, so its first segment opens a new one.
		return new PathBuilder(path.ᜆ(), CurrentX, CurrentY);
	}

	public void AddCurve(float x1, float y1, float x2, float y2, float endX, float endY)
	{
		Trace(LanvoDex.Actions.PdfNamedAction.b("", 3));

		sprỲ points = new sprỲ();
		points.ᜃ(new System.Drawing.PointF(x1, y1));
		points.ᜂ(new System.Drawing.PointF(x2, y2));
		points.ᜀ(new System.Drawing.PointF(endX, endY));
		// The start point is the current point as it was before the move to the end point below.
		points.ᜁ(currentPoint);
		BezierSegment segment = new BezierSegment(points);
		AddNode(segment);
		currentPoint.X = endX;
		currentPoint.Y = endY;
	}

	public void AddQuadraticCurve(float x1, float y1, float endX, float endY)
	{
		// Example: from (0,0), AddQuadraticCurve(5,5,10,0) becomes AddCurve(0,0,5,5,10,0).
		AddCurve(CurrentX, CurrentY, x1, y1, endX, endY);
	}

	void sprὠ.ᜀ(float x1, float y1, float endX, float endY)
	{
		AddQuadraticCurve(x1, y1, endX, endY);
	}

	public void AddLineSegment(float x1, float y1, float endX, float endY)
	{
		// Example: AddLineSegment(2,2,8,8) becomes AddCurve(2,2,8,8,8,8), whose second control
		// point equals its end.
		AddCurve(x1, y1, endX, endY, endX, endY);
	}

	void sprὠ.ᜁ(float x1, float y1, float endX, float endY)
	{
		AddLineSegment(x1, y1, endX, endY);
	}

	/// <summary>
	/// Draws three sides from the current point without closing the figure, so it relies on the
	/// point already being at (x,y).
	/// </summary>
	public void AddRectangle(float x, float y, float width, float height)
	{
		LineTo(x + width, y);
		LineTo(x + width, y + height);
		LineTo(x, y + height);
	}

	void sprὠ.ᜂ(float x, float y, float width, float height)
	{
		AddRectangle(x, y, width, height);
	}

	/// <summary>
	/// No figure is started, so later segments join the open figure.
	/// </summary>
	public void MoveTo(float x, float y)
	{
		currentPoint.X = x;
		currentPoint.Y = y;
	}

	public void LineTo(float x, float y)
	{
		Trace(
			"  " + x +
			"  " + y +
			"  ");

		PointCollection line = new PointCollection(new float[] { CurrentX, CurrentY, x, y });
		AddNode(line);
		currentPoint.X = x;
		currentPoint.Y = y;
	}

	void sprὠ.ᜁ(float x, float y)
	{
		LineTo(x, y);
	}

	public void AddPath(sprὠ other)
	{
		// other.Path must be a BrushedPath, or the cast throws InvalidCastException.
		BrushedPath source = (BrushedPath)other.Path;
		for (int i = 0; i < source.ᜋ(); i++)
		{
			path.ᜁ(source[i]);
		}
	}

	public float CurrentY
	{
		get { return currentPoint.Y; }
	}

	public float CurrentX
	{
		get { return currentPoint.X; }
	}

	public LanvoDex.General.Render.ViewLayer.Entities.FillMode FillMode
	{
		get
		{
			switch (path.ᜃ())
			{
				case System.Drawing.Drawing2D.FillMode.Alternate:
					return LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate;
				case System.Drawing.Drawing2D.FillMode.Winding:
					return LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
		set
		{
			switch (value)
			{
				case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
					path.ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
					return;
				case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
					path.ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
					return;
				default:
					throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
		}
	}

	public IPathRegion GetRegion()
	{
		throw new System.NotImplementedException();
	}

	public bool ContainsPoint(float x, float y)
	{
		throw new System.NotImplementedException();
	}

	bool sprὠ.ᜂ(float x, float y)
	{
		return ContainsPoint(x, y);
	}

	public bool IsEmpty()
	{
		return false;
	}

	public bool IsPathEmpty()
	{
		return path.ᜋ() == 0;
	}

	private static void Trace(string message)
	{
	}
}
