/*
 * Builds and copies drawable paths whose children are PathFigure2 figures, each holding point
 * lists or curve groups. Static factories make closed rectangles, triangles, ellipses and lines,
 * some tied to PenSettings. The path also carries an outline, a fill rule, a parent path and
 * references exposed through ElementFilter. Visitors reach only non-empty paths.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapePath : CompositeElement, ElementFilter
{
	private OutlineStyle outline;

	private ShapePath parent;

	private FillMode fillRule;

	private PenSettings owner;

	private TransformMatrix2 children;

	private PsHyperlink transform;

	public ShapePath()
	{
	}

	public ShapePath(PenSettings owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Starts a closed figure at the top-left corner and lists top-right, bottom-right and
	/// bottom-left; closing the figure supplies the left edge.
	/// </summary>
	public ShapePath(RectangleF rect)
	{
		PathFigure2 figure = new PathFigure2(rect.Location);
		figure.IsClosed = true;
		AddChild(figure);
		PointList points = new PointList(new float[] { rect.Right, rect.Top, rect.Right, rect.Bottom, rect.Left, rect.Bottom });
		figure.AddChild(points);
	}

	public PenSettings Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public OutlineStyle Outline
	{
		get
		{
			return outline;
		}
		set
		{
			outline = value;
		}
	}

	public PsHyperlink Transform
	{
		get
		{
			return transform;
		}
		set
		{
			transform = value;
		}
	}

	public FillMode FillRule
	{
		get
		{
			return fillRule;
		}
		set
		{
			fillRule = value;
		}
	}

	public bool IsClosed
	{
		get
		{
			// Only the last figure decides, and a path with no figures counts as open.
			PathFigure2 figure = ChildCount > 0 ? (PathFigure2)GetChild(ChildCount - 1) : null;
			if (figure == null)
			{
				return false;
			}
			return figure.IsClosed;
		}
	}

	public ShapePath Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	ShapePath ElementFilter.GetParentPath()
	{
		return Parent;
	}

	public TransformMatrix2 Children
	{
		get
		{
			return children;
		}
		set
		{
			children = value;
		}
	}

	TransformMatrix2 ElementFilter.GetMatrix()
	{
		return Children;
	}

	public override void Accept(IElementVisitor visitor)
	{
		// Paths with no figures are skipped entirely, so neither Visit nor EndVisit runs for them.
		if (ChildCount > 0)
		{
			visitor.Visit(this);
			base.Accept(visitor);
			visitor.EndVisit(this);
		}
	}

	public static ShapePath FromPoints(PointF[] points, bool closed)
	{
		ShapePath path = new ShapePath();
		path.AddChild(PathFigure2.FromPoints(points, closed));
		return path;
	}

	public static ShapePath FromTriangle(PointF first, PointF second, PointF third)
	{
		ShapePath path = new ShapePath();
		PathFigure2 figure = new PathFigure2(first);
		figure.IsClosed = true;
		path.AddChild(figure);
		// The list ends with the first vertex again, so the outline returns to its start
		// explicitly as well as through IsClosed.
		PointList points = new PointList(new float[] { second.X, second.Y, third.X, third.Y, first.X, first.Y });
		figure.AddChild(points);
		return path;
	}

	public static ShapePath FromRectangleFigure(RectangleF rect)
	{
		ShapePath path = new ShapePath();
		path.AddChild(PathFigure2.FromRectangle(rect));
		return path;
	}

	public static ShapePath FromRectangle(RectangleF rect)
	{
		return FromRectangleSegments(rect, false);
	}

	public static ShapePath FromRectangleSegments(RectangleF rect, bool includeStart)
	{
		ShapePath path = new ShapePath();
		PathFigure2 figure = new PathFigure2(rect.Location);
		figure.IsClosed = true;
		path.AddChild(figure);
		PointList points = null;
		// With includeStart the top-left corner is listed again after the start point, giving four
		// points instead of three.
		if (includeStart)
		{
			points = new PointList(new float[] { rect.Left, rect.Top, rect.Right, rect.Top, rect.Right, rect.Bottom, rect.Left, rect.Bottom });
		}
		else
		{
			points = new PointList(new float[] { rect.Right, rect.Top, rect.Right, rect.Bottom, rect.Left, rect.Bottom });
		}
		figure.AddChild(points);
		return path;
	}

	public static ShapePath FromRectangleWithOwner(RectangleF rect, PenSettings owner)
	{
		ShapePath path = FromRectangleFigure(rect);
		path.Owner = owner;
		return path;
	}

	public static ShapePath FromLine(PointF start, PointF end)
	{
		ShapePath path = new ShapePath();
		path.AddChild(PathFigure2.FromLine(start, end));
		return path;
	}

	public static ShapePath FromLineSegment(PointF start, PointF end)
	{
		// Unlike FromLine, the start point is both the figure start and the first listed point,
		// and the figure stays open.
		ShapePath path = new ShapePath();
		PathFigure2 figure = new PathFigure2(start);
		path.AddChild(figure);
		PointList points = new PointList(new float[] { start.X, start.Y, end.X, end.Y });
		figure.AddChild(points);
		return path;
	}

	public static ShapePath FromEllipse(RectangleF rect)
	{
		float kappa = 0.2761424f;
		ShapePath path = new ShapePath();
		PathFigure2 figure = new PathFigure2(rect.Location);
		figure.IsClosed = true;
		path.AddChild(figure);
		// Offsets are measured from the center. For rect (0,0,100,100), center is (50,50) and
		// offset is 27.61. So array[0]=(0,50), [1]=(0,22.39), [2]=(22.39,0) and [3]=(50,0) form
		// the first quarter.
		PointF offset = new PointF(rect.Width * kappa, rect.Height * kappa);
		PointF center = new PointF(rect.Left + rect.Width / 2f, rect.Top + rect.Height / 2f);
		PointF[] array = new PointF[13];
		array[0].X = rect.Left;
		array[1].X = rect.Left;
		array[11].X = rect.Left;
		array[12].X = rect.Left;
		array[5].X = rect.Right;
		array[6].X = rect.Right;
		array[7].X = rect.Right;
		array[2].X = center.X - offset.X;
		array[10].X = center.X - offset.X;
		array[4].X = center.X + offset.X;
		array[8].X = center.X + offset.X;
		array[3].X = center.X;
		array[9].X = center.X;
		array[2].Y = rect.Top;
		array[3].Y = rect.Top;
		array[4].Y = rect.Top;
		array[8].Y = rect.Bottom;
		array[9].Y = rect.Bottom;
		array[10].Y = rect.Bottom;
		array[7].Y = center.Y + offset.Y;
		array[11].Y = center.Y + offset.Y;
		array[1].Y = center.Y - offset.Y;
		array[5].Y = center.Y - offset.Y;
		array[0].Y = center.Y;
		array[12].Y = center.Y;
		array[6].Y = center.Y;
		FontElement curves = new FontElement();
		// Stepping by 3 makes neighbouring groups share points 3, 6 and 9. array[12] repeats
		// array[0], so the last group ends where the first begins.
		for (int i = 0; i < 12; i += 3)
		{
			QuadPoints quad = default(QuadPoints);
			quad.TopLeft = array[i];
			quad.TopRight = array[i + 1];
			quad.BottomLeft = array[i + 2];
			quad.BottomRight = array[i + 3];
			curves.Add(quad);
		}
		figure.AddChild(curves);
		// The start moves from rect.Location to the left-middle point, so the first curve group
		// begins at the figure start.
		figure.StartPoint = array[0];
		return path;
	}

	public static ShapePath FromPointWithOwner(PointF point, PenSettings owner)
	{
		// Makes a 2x2 square centred on the point, e.g. (5,5) gives rectangle (4,4,2,2).
		ShapePath path = FromRectangleFigure(new RectangleF(point.X - 1f, point.Y - 1f, 2f, 2f));
		path.Owner = owner;
		return path;
	}

	public void ApplyToChildren(TransformMatrix2 matrix)
	{
		// Each child is cast to PathFigure2, and the matrix is applied to each figure in child
		// order.
		for (int i = 0; i < ChildCount; i++)
		{
			PathFigure2 figure = (PathFigure2)GetChild(i);
			figure.ApplyTransform(matrix);
		}
	}

	public ShapePath Clone()
	{
		return Copy(true);
	}

	public ShapePath Copy(bool deep)
	{
		// The other fields are copied as the same references, so both paths share those objects.
		ShapePath result = new ShapePath();
		result.owner = owner;
		result.outline = outline;
		result.parent = parent;
		result.children = children;
		result.transform = transform;
		result.FillRule = fillRule;
		// Without deep the copy has no figures, so its Accept visits nothing; deep adds a clone of
		// each figure.
		if (deep)
		{
			for (int i = 0; i < ChildCount; i++)
			{
				PathFigure2 figure = (PathFigure2)GetChild(i);
				result.AddChild(figure.Clone());
			}
		}
		return result;
	}

	public override ContentElement CloneElement()
	{
		return Clone();
	}
}
