/*
 * Builds path figures as ContentStream containers whose children are point collections or cubic
 * Bezier segments. Static factories create a figure, set IsClosed and often StartPoint, and add
 * children through igq. Instance methods append lines, rectangles, polylines, Bezier runs, and
 * arc-derived curves. Accept brackets the visit of the children between two visitor calls on the
 * figure. Clone and AddItems walk the children by index with igp and igo.
 */
using System.Drawing;

internal class PathFigure2 : ContentStream
{
	/// <summary>
	/// Only stored here; callers that read the figure decide how to close it.
	/// </summary>
	private bool isClosed;

	private PointF startPoint;

	public bool IsClosed
	{
		get
		{
			return isClosed;
		}
		set
		{
			isClosed = value;
		}
	}

	public PointF StartPoint
	{
		get
		{
			return startPoint;
		}
		set
		{
			startPoint = value;
		}
	}

	public PathFigure2()
	{
	}

	public PathFigure2(PointF start)
	{
		startPoint = start;
	}

	public override void Accept(ElementVisitor visitor)
	{
		// The visitor is called on the figure before and after the children, so it can open and
		// close the figure around them.
		visitor.__n9400f1b21cb527d7fa3d3eab(this);
		base.igo(visitor);
		visitor.__nf5ca38f748a1d6eaf726b8a4(this);
	}

	public static PathFigure2 FromPoints(PointF[] points, bool closed)
	{
		PathFigure2 figure = new PathFigure2();
		figure.IsClosed = closed;
		// An empty array throws here, while a single point still becomes a one-point polyline.
		figure.StartPoint = points[0];
		figure.AddPolyline(points);
		return figure;
	}

	public static PathFigure2 CreateFromPoints(PointF[] points, bool closed)
	{
		PathFigure2 figure = new PathFigure2();
		figure.IsClosed = closed;
		// With fewer than two points, the figure keeps the default StartPoint (0,0) and has no
		// children.
		if (points.Length < 2)
		{
			return figure;
		}
		figure.StartPoint = points[0];
		AppendCurves(ref figure, points);
		return figure;
	}

	/// <summary>
	/// The ref parameter is never reassigned; children are added to the given figure.
	/// </summary>
	public static void AppendCurves(ref PathFigure2 figure, PointF[] points)
	{
		if (points.Length < 2)
		{
			return;
		}
		figure.AddPolyline(points);
	}

	public static PathFigure2 FromLine(PointF start, PointF end)
	{
		PathFigure2 figure = new PathFigure2();
		figure.StartPoint = start;
		figure.AddLine(start, end);
		return figure;
	}

	public static PathFigure2 FromRectangle(RectangleF rectangle)
	{
		PathFigure2 figure = new PathFigure2();
		figure.IsClosed = true;
		// The start is the rectangle's Location, which is its Left/Top corner and also the first
		// corner added.
		figure.StartPoint = rectangle.Location;
		figure.AddRectangle(rectangle);
		return figure;
	}

	public static PathFigure2 FromBezierPoints(PointF[] points)
	{
		PathFigure2 figure = new PathFigure2();
		figure.IsClosed = false;
		figure.AddBeziers(points);
		return figure;
	}

	public static PathFigure2 FromBezierCurves(PointF[] points)
	{
		PathFigure2 figure = new PathFigure2();
		figure.IsClosed = false;
		// Curves share endpoints, so curve k uses points 3k to 3k+3. With 7 points, i=0 uses 0–3
		// and i=3 uses 3–6, then the loop stops at i=6. With 5 or 6 points, the trailing extras
		// are ignored.
		if (points.Length < 4)
		{
			return figure;
		}
		figure.StartPoint = points[0];
		int num = points.Length;
		int i = 0;
		while (i < num - 3)
		{
			CubicBezierSegment2 bezier = default(CubicBezierSegment2);
			bezier.akas(points[i]);
			bezier.akat(points[i + 1]);
			bezier.akau(points[i + 2]);
			bezier.akav(points[i + 3]);
			BezierCurveSegment segment = new BezierCurveSegment();
			segment.aecy(bezier);
			figure.igq(segment);
			i += 3;
		}
		return figure;
	}

	public void AddPolyline(PointF[] points)
	{
		igq(new PointCollection(points));
	}

	/// <summary>
	/// Uses the same grouping as FromBezierCurves but leaves StartPoint unchanged.
	/// </summary>
	public static void AppendBezierCurves(ref PathFigure2 figure, PointF[] points)
	{
		if (points.Length < 4)
		{
			return;
		}
		int num = points.Length;
		int i = 0;
		while (i < num - 3)
		{
			CubicBezierSegment2 bezier = default(CubicBezierSegment2);
			bezier.akas(points[i]);
			bezier.akat(points[i + 1]);
			bezier.akau(points[i + 2]);
			bezier.akav(points[i + 3]);
			BezierCurveSegment segment = new BezierCurveSegment();
			segment.aecy(bezier);
			figure.igq(segment);
			i += 3;
		}
	}

	public void AddLine(PointF start, PointF end)
	{
		PointCollection collection = new PointCollection();
		collection.acry().Add(start);
		collection.acry().Add(end);
		igq(collection);
	}

	public void AddRectangle(RectangleF rectangle)
	{
		PointCollection collection = new PointCollection();
		collection.acry().Add(new PointF(rectangle.Left, rectangle.Top));
		collection.acry().Add(new PointF(rectangle.Right, rectangle.Top));
		collection.acry().Add(new PointF(rectangle.Right, rectangle.Bottom));
		// Corners go in clockwise order on screen, each in a single PointCollection child, and no
		// closing point is repeated.
		collection.acry().Add(new PointF(rectangle.Left, rectangle.Bottom));
		igq(collection);
	}

	/// <summary>
	/// Uses the same stepping of 3 as FromBezierCurves. For example, 8 points give segments 0–3 and
	/// 3–6, and i=6 adds nothing because fewer than four points remain.
	/// </summary>
	public void AddBeziers(PointF[] points)
	{
		int num = points.Length;
		int i = 0;
		while (i < num)
		{
			if (i < num - 3)
			{
				igq(new CubicBezierSegment(points[i], points[i + 1], points[i + 2], points[i + 3]));
			}
			i += 3;
		}
	}

	public void AddSegments(ArcShape arc)
	{
		// Each element of the arc's data becomes one cubic segment, kept in order.
		PathSegmentData[] array = arc.amhp();
		foreach (PathSegmentData data in array)
		{
			CubicBezierSegment obj = new CubicBezierSegment(data);
			igq(obj);
		}
	}

	public void AddItems(ElementGroup group)
	{
		for (int i = 0; i < igp(); i++)
		{
			((IWritable)igo(i)).__n5feceb66ffc86f38d952786c(group);
		}
	}

	public PathFigure2 Clone()
	{
		PathFigure2 figure = new PathFigure2();
		figure.isClosed = isClosed;
		figure.startPoint = startPoint;
		int num = 0;
		while (num < igp())
		{
			// Every child must be a PathItem; its parameterless method supplies the object added
			// to the clone.
			PathItem item = (PathItem)igo(num);
			figure.igq(item.__n5feceb66ffc86f38d952786c());
			num++;
		}
		return figure;
	}
}
