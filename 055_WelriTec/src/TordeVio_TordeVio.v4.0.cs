internal partial class GeometryPathBuilder : PathSink
{
	public override void BeginPath(Shape2 A_0)
	{
		graphicsPath = new System.Drawing.Drawing2D.GraphicsPath(A_0.GetFillMode());
		pathGeometry = new System.Windows.Media.PathGeometry();
		// GDI+ Winding maps to WPF Nonzero; any other fill mode, such as Alternate, maps to
		// EvenOdd, so both outputs fill self-intersecting shapes the same way.
		this.pathGeometry.FillRule = ((A_0.GetFillMode() == System.Drawing.Drawing2D.FillMode.Winding) ? System.Windows.Media.FillRule.Nonzero : System.Windows.Media.FillRule.EvenOdd);
	}

	/// <summary>
	/// Keeps the GraphicsPath and the PathGeometry in step, so each incoming figure starts a figure
	/// in both outputs.
	/// </summary>
	public override void BeginFigure(PathFigure2 A_0)
	{
		this.graphicsPath.StartFigure();
		this.StartNewFigure();
	}

	public override void EndFigure(PathFigure2 A_0)
	{
		// Only closed figures are closed in both outputs; an open figure is left as is, and the
		// next BeginFigure starts a new one.
		if (A_0.IsClosed())
		{
			this.graphicsPath.CloseFigure();
			this.CloseCurrentFigure();
		}
	}

	public override void EndPath(Shape2 A_0)
	{
	}

	public override void AddLines(PointSequence A_0)
	{
		// The `as` cast gives null if the sequence cannot convert to PointF, so the length check
		// below also guards the null case.
		System.Drawing.PointF[] points = A_0.GetPoints().ToArray(typeof(System.Drawing.PointF)) as System.Drawing.PointF[];
		if (points != null && points.Length > 1)
		{
			bool allSame = true;
			System.Drawing.PointF first = points[0];
			for (int i = 1; i < points.Length; i++)
			{
				if (first != points[i])
				{
					allSame = false;
					break;
				}
			}
			// A run whose points all coincide has no length. Moving the last point half a unit
			// right gives it some extent: three points at (10,10) end with the last at (10.5,10).
			if (allSame)
			{
				points[points.Length - 1] = new System.Drawing.PointF(first.X + 0.5f, first.Y);
			}
		}
		this.graphicsPath.AddLines(points);
		// The GraphicsPath gets the raw points, while the WPF figure gets them after the
		// FigureTracker transform.
		AddLineSegments(this.GetFigureTracker().Transform(points));
	}

	public override void AddBezier(BezierSegment2 A_0)
	{
		this.graphicsPath.AddBezier(A_0.GetCurve().GetStart(), A_0.GetCurve().GetFirstControl(), A_0.GetCurve().GetSecondControl(), A_0.GetCurve().GetEnd());
		// Unlike AddLines, the curve coordinates go to the WPF figure without the FigureTracker
		// transform.
		AddBezierSegment(A_0.GetCurve().GetStart().X, A_0.GetCurve().GetStart().Y, A_0.GetCurve().GetFirstControl().X, A_0.GetCurve().GetFirstControl().Y, A_0.GetCurve().GetSecondControl().X, A_0.GetCurve().GetSecondControl().Y, A_0.GetCurve().GetEnd().X, A_0.GetCurve().GetEnd().Y);
	}

	private void CloseCurrentFigure()
	{
		// A figure with no segments is not marked closed. Setting lastFigureClosed tells
		// CurrentFigure to append a fresh figure when the last one is still empty.
		System.Windows.Media.PathFigure pathFigure = this.CurrentFigure();
		if (pathFigure.Segments.Count != 0)
		{
			pathFigure.IsClosed = true;
			this.lastFigureClosed = true;
		}
	}

	private void StartNewFigure()
	{
		System.Windows.Media.PathFigure pathFigure = this.CurrentFigure();
		// A new figure is added only when the current one has content, so repeated BeginFigure
		// calls do not pile up empty figures.
		if (pathFigure.Segments.Count != 0)
		{
			this.Geometry().Figures.Add(new System.Windows.Media.PathFigure());
		}
	}

	private void AddLineSegments(System.Windows.Point[] A_0)
	{
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 7));
		}
		int count = A_0.Length;
		if (count == 0)
		{
			return;
		}
		System.Windows.Media.PathFigure pathFigure = this.CurrentFigure();
		int start = 0;
		// In an empty figure the first point becomes the StartPoint and only the rest become
		// LineSegments. For A, B, C that is start A, then lines to B and C. In a figure that has
		// content, every point, A included, adds a line joining the previous end.
		if (pathFigure.Segments.Count == 0)
		{
			pathFigure.StartPoint = new System.Windows.Point(A_0[0].X, A_0[0].Y);
			start = 1;
		}
		for (int i = start; i < count; i++)
		{
			System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new System.Windows.Point(A_0[i].X, A_0[i].Y), true);
			pathFigure.Segments.Add(lineSegment);
			// After the loop currentPoint holds the last point. An empty array returns earlier and
			// leaves it unchanged.
			currentPoint = new System.Windows.Point(A_0[i].X, A_0[i].Y);
		}
	}

	private void AddBezierSegment(double A_0, double A_1, double A_2, double A_3, double A_4, double A_5, double A_6, double A_7)
	{
		System.Windows.Media.PathFigure pathFigure = this.CurrentFigure();
		// If the figure already has segments, a line to the curve's start joins it to the previous
		// end. Otherwise the start becomes the figure's StartPoint.
		if (pathFigure.Segments.Count != 0)
		{
			System.Windows.Media.LineSegment lineSegment = new System.Windows.Media.LineSegment(new System.Windows.Point(A_0, A_1), true);
			pathFigure.Segments.Add(lineSegment);
		}
		else
		{
			pathFigure.StartPoint = new System.Windows.Point(A_0, A_1);
		}
		System.Windows.Media.BezierSegment bezierSegment = new System.Windows.Media.BezierSegment(new System.Windows.Point(A_2, A_3), new System.Windows.Point(A_4, A_5), new System.Windows.Point(A_6, A_7), true);
		pathFigure.Segments.Add(bezierSegment);
		// The curve's end point becomes the current point for whatever is added next.
		this.currentPoint = new System.Windows.Point(A_6, A_7);
	}

	public System.Drawing.Drawing2D.GraphicsPath Path()
	{
		return graphicsPath;
	}

	public System.Windows.Media.PathGeometry Geometry()
	{
		return pathGeometry;
	}

	private FigureTracker GetFigureTracker()
	{
		if (this.figureTracker == null)
		{
			this.figureTracker = new FigureTracker();
		}
		return this.figureTracker;
	}

	public System.Windows.Point GetCurrentPoint()
	{
		return currentPoint;
	}

	public void SetCurrentPoint(System.Windows.Point A_0)
	{
		this.currentPoint = A_0;
	}

	/// <summary>
	/// Returns the last figure, first appending a new one when there are no figures yet, or when a
	/// figure was closed and the last figure has no segments.
	/// </summary>
	private System.Windows.Media.PathFigure CurrentFigure()
	{
		int count = this.Geometry().Figures.Count;
		if (count == 0)
		{
			this.Geometry().Figures.Add(new System.Windows.Media.PathFigure());
			count++;
		}
		else if (this.lastFigureClosed && this.Geometry().Figures[count - 1].Segments.Count == 0)
		{
			this.Geometry().Figures.Add(new System.Windows.Media.PathFigure());
			count++;
		}
		return this.Geometry().Figures[count - 1];
	}

	public GeometryPathBuilder()
	{
		this.figureTracker = new FigureTracker();
		this.currentPoint = default(System.Windows.Point);
	}
}
internal partial class ConditionalTableStyle : WelriTec.Documents.Style, WelriTec.Interface.IStyle
{
	internal WelriTec.Formatting.ParagraphFormat GetParagraphFormat()
	{
		return this.paragraphFormat;
	}

	internal StyleCharacterFormat GetCharacterFormat()
	{
		return this.characterFormat;
	}

	internal StyleRowFormat GetRowFormat()
	{
		return this.rowFormat;
	}

	internal StyleCellFormat GetCellFormat()
	{
		return this.cellFormat;
	}

	internal WelriTec.Documents.ConditionalFormattingCode GetConditionalCode()
	{
		return this.conditionalCode;
	}

	public override WelriTec.Documents.StyleType GetStyleType()
	{
		// The type is TableStyle whatever conditional code the style holds.
		return WelriTec.Documents.StyleType.TableStyle;
	}

	/// <summary>
	/// A_1 is cast to Document through object, so any other IDocument implementation throws
	/// InvalidCastException here. Each of the four format containers is created for the document
	/// and owned by this style.
	/// </summary>
	internal ConditionalTableStyle(WelriTec.Documents.ConditionalFormattingCode A_0, WelriTec.Interface.IDocument A_1)
		: base((WelriTec.Document)(object)A_1)
	{
		this.conditionalCode = A_0;
		this.paragraphFormat = new WelriTec.Formatting.ParagraphFormat(base.Document);
		((WelriTec.OwnerHolder)paragraphFormat).SetOwner(this);
		this.characterFormat = new StyleCharacterFormat(base.Document);
		((WelriTec.OwnerHolder)characterFormat).SetOwner(this);
		this.rowFormat = new StyleRowFormat(base.Document);
		((WelriTec.OwnerHolder)rowFormat).SetOwner(this);
		this.cellFormat = new StyleCellFormat(base.Document);
		((WelriTec.OwnerHolder)cellFormat).SetOwner(this);
	}

	public override WelriTec.Interface.IStyle Clone()
	{
		return (ConditionalTableStyle)CloneImpl();
	}

	WelriTec.Interface.IStyle WelriTec.Interface.IStyle.Clone()
	{
		return Clone();
	}

	/// <summary>
	/// The four format fields are replaced with new containers that import this style's values and
	/// are owned by the clone. Later edits to the clone's formats therefore do not change the
	/// original's.
	/// </summary>
	protected override object CloneImpl()
	{
		ConditionalTableStyle obj = (ConditionalTableStyle)base.CloneImpl();
		obj.paragraphFormat = new WelriTec.Formatting.ParagraphFormat(base.Document);
		obj.paragraphFormat.ImportContainer(this.GetParagraphFormat());
		((WelriTec.OwnerHolder)obj.paragraphFormat).SetOwner(obj);
		obj.characterFormat = new StyleCharacterFormat(base.Document);
		obj.characterFormat.ImportContainer(this.GetCharacterFormat());
		((WelriTec.OwnerHolder)obj.characterFormat).SetOwner(obj);
		obj.rowFormat = new StyleRowFormat(base.Document);
		obj.rowFormat.ImportContainer(this.GetRowFormat());
		((WelriTec.OwnerHolder)obj.rowFormat).SetOwner(obj);
		obj.cellFormat = new StyleCellFormat(base.Document);
		obj.cellFormat.ImportContainer(this.GetCellFormat());
		((WelriTec.OwnerHolder)obj.cellFormat).SetOwner(obj);
		return obj;
	}

	internal override void Close()
	{
		// The base is closed first. Each format is then closed and nulled, and the null checks let
		// a second Close skip formats that are already released.
		base.Close();
		if (paragraphFormat != null)
		{
			paragraphFormat.Close();
			paragraphFormat = null;
		}
		if (characterFormat != null)
		{
			characterFormat.Close();
			characterFormat = null;
		}
		if (rowFormat != null)
		{
			rowFormat.Close();
			rowFormat = null;
		}
		if (cellFormat != null)
		{
			cellFormat.Close();
			cellFormat = null;
		}
	}
}
