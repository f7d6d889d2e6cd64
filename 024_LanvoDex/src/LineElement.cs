/*
 * Builds path elements from PathSegment2 segments, which hold point paths or Bezier curve
 * sequences, using static factories for lines, rectangles, triangles, ellipses and dots. An
 * element also carries a brush, shader, clip, fill mode, pen matrix and parent, which callers read
 * and set through properties. Accept walks a visitor over the element only when it has at least
 * one segment, calling BeginVisit, then the children, then EndVisit. ApplyPen and Clone treat
 * every child as a PathSegment2, so a child of another type makes the cast throw.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

internal class LineElement : PdfPathBase, IPathElement
{
	#region Fields

	private ShaderBase transform;
	private LineElement parent;
	private FillMode fillMode;
	private RenderTarget brush;
	private AffineTransform pen;
	private PdfClipRegion clip;

	#endregion

	#region Constructor

	public LineElement()
	{
	}

	public LineElement(RenderTarget brush)
	{
		this.brush = brush;
	}

	/// <summary>
	/// The path starts at the top-left corner and lists the other three corners clockwise on
	/// screen. IsClosed makes the path return to the start, so the left edge needs no fourth point.
	/// </summary>
	public LineElement(RectangleF rectangle)
	{
		PathSegment2 path = new PathSegment2(rectangle.Location);
		path.IsClosed = true;
		Add(path);
		PointPath subPath = new PointPath(new float[]{
			rectangle.Right, rectangle.Top,
			rectangle.Right, rectangle.Bottom, 
			rectangle.Left,rectangle.Bottom});

		path.Add(subPath);
	}

	#endregion

	#region Properties

	public RenderTarget Brush
	{
		get { return brush; }
		set { brush = value; }
	}

	public ShaderBase Transform
	{
		get { return transform; }
		set { transform = value; }
	}

	public PdfClipRegion Clip
	{
		get { return clip; }
		set { clip = value; }
	}

	public FillMode FillMode
	{
		get { return fillMode; }
		set { fillMode = value; }
	}

	public bool IsClosed
	{
		get
		{
			// Only the last segment decides this, and an element with no segments reports false.
			PathSegment2 last = Count > 0 ? (PathSegment2)this[Count - 1] : null;
			return last != null && last.IsClosed;
		}
	}

	public LineElement Parent
	{
		get { return parent; }
		set { parent = value; }
	}

	public AffineTransform Pen
	{
		get { return pen; }
		set { pen = value; }
	}

	#endregion

	#region Methods

	public override void Accept(IElementVisitor visitor)
	{
		// An element with no segments gives the visitor no BeginVisit or EndVisit call at all.
		if (Count > 0)
		{
			visitor.BeginVisit(this);
			base.VisitChildren(visitor);
			visitor.EndVisit(this);
		}
	}

	/// <summary>
	/// All points go into one segment, and isLine is passed on to PathSegment2.FromPoints
	/// unchanged.
	/// </summary>
	public static LineElement FromPoints(PointF[] graphicsPathPoints, bool isLine)
	{
		LineElement element = new LineElement();
		element.Add(PathSegment2.FromPoints(graphicsPathPoints, isLine));
		return element;
	}

	/// <summary>
	/// The point list ends with point1 again, so the triangle returns to its start explicitly as
	/// well as through IsClosed.
	/// </summary>
	public static LineElement FromThreePoints(PointF point1, PointF point2, PointF point3)
	{
		LineElement element = new LineElement();
		PathSegment2 path = new PathSegment2(point1);
		path.IsClosed = true;

		element.Add(path);
		PointPath subPath = new PointPath(new float[]{
			point2.X, point2.Y, 
			point3.X,point3.Y, 
			point1.X,point1.Y});

		path.Add(subPath);
		return element;
	}

	public static LineElement FromRectangle(RectangleF rectangle)
	{
		LineElement element = new LineElement();
		element.Add(PathSegment2.FromRectangle(rectangle));
		return element;
	}

	public static LineElement FromRectangleOutline(RectangleF rectangle)
	{
		return FromRectangleWithCorners(rectangle, false);
	}

	/// <summary>
	/// With allCorners the top-left corner is listed again right after the start point. Without it
	/// the path ends at the bottom-left corner and relies on IsClosed for the left edge, as the
	/// rectangle constructor does.
	/// </summary>
	public static LineElement FromRectangleWithCorners(RectangleF rectangle, bool allCorners)
	{
		LineElement element = new LineElement();
		PathSegment2 path = new PathSegment2(rectangle.Location);
		path.IsClosed = true;
		element.Add(path);

		PointPath subPath = null;
		if (allCorners)
		{
			subPath = new PointPath(new float[]{
				rectangle.Left, rectangle.Top,
				rectangle.Right, rectangle.Top,
				rectangle.Right, rectangle.Bottom,
				rectangle.Left, rectangle.Bottom});
		}
		else
		{
			subPath = new PointPath(new float[]{
				rectangle.Right, rectangle.Top,
				rectangle.Right, rectangle.Bottom,
				rectangle.Left, rectangle.Bottom});
		}

		path.Add(subPath);
		return element;
	}

	public static LineElement FromRectangleBrush(RectangleF rectangle, RenderTarget brush)
	{
		LineElement element = FromRectangle(rectangle);
		element.Brush = brush;
		return element;
	}

	public static LineElement FromLineSegment(PointF startPoint, PointF endPoint)
	{
		LineElement element = new LineElement();
		element.Add(PathSegment2.FromLineSegment(startPoint, endPoint));
		return element;
	}

	/// <summary>
	/// The start point is both the segment origin and the first listed point, so the segment holds
	/// two points and is left open.
	/// </summary>
	public static LineElement FromLine(PointF startPoint, PointF endPoint)
	{
		LineElement element = new LineElement();
		PathSegment2 path = new PathSegment2(startPoint);
		element.Add(path);
		PointPath subPath = new PointPath(new float[]{
			startPoint.X, startPoint.Y,
			endPoint.X, endPoint.Y});

		path.Add(subPath);
		return element;
	}

	public static LineElement FromEllipse(RectangleF Bounds)
	{
		// This factor times the full width equals 0.5522847 times the half-width. That is the
		// usual control-point distance for drawing a quarter ellipse with one cubic Bezier curve.
		float num = 0.2761424f;
		LineElement element = new LineElement();
		PathSegment2 path = new PathSegment2(Bounds.Location);
		path.IsClosed = true;
		element.Add(path);
		PointF point1 = new PointF(Bounds.Width * num, Bounds.Height * num);
		PointF center = new PointF((Bounds.Left + (Bounds.Width / 2)), (Bounds.Top + (Bounds.Height / 2)));
		// Thirteen points make four curves of three new points each, plus the shared start. Points
		// 0 and 12 are both the left-edge midpoint, so the outline runs left, top, right, bottom
		// and back to the left. Example: bounds (0,0,100,50) give offsets 27.6 and 13.8 and centre
		// (50,25), so the first points are (0,25), (0,11.2), (22.4,0) and (50,0).
		PointF[] pointfs = new PointF[13];
		pointfs[0].X = pointfs[1].X = pointfs[11].X = pointfs[12].X = Bounds.Left;
		pointfs[5].X = pointfs[6].X = pointfs[7].X = Bounds.Right;
		pointfs[2].X = pointfs[10].X = center.X - point1.X;
		pointfs[4].X = pointfs[8].X = center.X + point1.X;
		pointfs[3].X = pointfs[9].X = center.X;
		pointfs[2].Y = pointfs[3].Y = pointfs[4].Y = Bounds.Top;
		pointfs[8].Y = pointfs[9].Y = pointfs[10].Y = Bounds.Bottom;
		pointfs[7].Y = pointfs[11].Y = center.Y + point1.Y;
		pointfs[1].Y = pointfs[5].Y = center.Y - point1.Y;
		pointfs[0].Y = pointfs[12].Y = pointfs[6].Y = center.Y;
		CurveSequence curves = new CurveSequence();
		// i takes the values 0, 3, 6 and 9, and each curve begins at the end point of the curve
		// before it.
		for (int i = 0; i < 12; i += 3)
		{
			BezierCurve curve = new BezierCurve();
			curve.StartPoint = pointfs[i];
			curve.FirstControlPoint = pointfs[i + 1];
			curve.SecondControlPoint = pointfs[i + 2];
			curve.EndPoint = pointfs[i + 3];
			curves.Add(curve);
		}

		path.Add(curves);
		path.CenterPoint = pointfs[0];
		return element;
	}

	public static LineElement FromDot(PointF point, RenderTarget brush)
	{
		// This is a 2×2 square centred on the point. For example, (10,10) fills from (9,9) to
		// (11,11).
		LineElement element = FromRectangle(new RectangleF(point.X - 1f, point.Y - 1f, 2f, 2f));
		element.Brush = brush;
		return element;
	}

	/// <summary>
	/// The matrix changes each segment in place and is not stored in the pen field.
	/// </summary>
	public void ApplyPen(AffineTransform matrix)
	{
		for (int i = 0; i < Count; i++)
		{
			PathSegment2 segment = (PathSegment2)this[i];
			segment.ApplyTransform(matrix);
		}
	}

	public LineElement Copy()
	{
		return this.Clone(true);
	}

	public LineElement Clone(bool cloneElements)
	{
		// Brush, transform, clip, parent, pen and fill mode are assigned as they are, not cloned.
		LineElement result = new LineElement();

		result.brush = brush;
		result.transform = transform;
		result.clip = clip;
		result.parent = parent;
		result.pen = pen;
		result.FillMode = fillMode;

		// With cloneElements false the result has no segments, so its IsClosed is false and Accept
		// does nothing.
		if (cloneElements)
		{
			for (int i = 0; i < Count; i++)
			{
				PathSegment2 segment = (PathSegment2)this[i];
				result.Add(segment.Clone());
			}
		}

		return result;
	}

	public override DrawableElement Duplicate()
	{
		return Copy();
	}

	#endregion
}
