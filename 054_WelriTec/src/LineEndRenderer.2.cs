/*
 * Builds arrow, stealth, open-arrow, diamond and oval markers for the open ends of a node's path
 * elements. CreateLineEnds sets up a filled node and a stroked node. It then visits the first and
 * last child of each open element, switching atStart so the Visit overloads and getters read the
 * start or end settings. Each Visit pulls the segment's end point back by a type-dependent offset,
 * which changes the visited segment itself, and works out the end direction. AddLineEndShape then
 * scales, rotates and places a unit-space shape at the original end point.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class LineEndRenderer : ElementVisitor
{
	private const float ArrowLength = 3f;

	private const float ArrowWidth = 3f;

	private const float StealthArrowLength = 3f;

	private const float StealthArrowWidth = 3f;

	private const float StealthArrowNotch = 1.8000001f;

	private const float OpenArrowWidth = 3.5f;

	private const float OpenArrowLength = 3f;

	private const float DiamondHalfSize = 1.5f;

	private const float OvalRadius = 1.5f;

	/// <summary>
	/// Point lists are x,y pairs in unit space with the tip at the origin and the base at y = 3, so
	/// an unrotated marker points toward negative Y.
	/// </summary>
	private static readonly float[] ArrowPoints;

	private static readonly float[] StealthArrowPoints;

	private static readonly float[] OpenArrowPoints;

	private static readonly float[] DiamondPoints;

	/// <summary>
	/// Three factors indexed by the integer value of a PsLineEndSize, used for both width and
	/// length.
	/// </summary>
	private static readonly float[] SizeFactors;

	/// <summary>
	/// Indexed [width][length]: Width scales the open arrow across, Height along its length.
	/// </summary>
	private static readonly SizeF[][] OpenArrowSizes;

	private LineEndStyle lineEndStyle;

	/// <summary>
	/// Chooses start or end settings for the getters and Visit methods, so it must be set before
	/// each Accept call.
	/// </summary>
	private bool atStart;

	/// <summary>
	/// Collects closed markers filled with the source pen's brush, while strokeNode collects open
	/// arrows drawn with a copy of the source pen.
	/// </summary>
	private ChildNode fillNode;

	private ChildNode strokeNode;

	/// <summary>
	/// Returns null for a null style or when nothing needs drawing, otherwise the fill node
	/// followed by the stroke node.
	/// </summary>
	internal static ChildNode[] GetLineEndPaths(ChildNode node, LineEndStyle style)
	{
		if ((object)style == null)
		{
			return null;
		}
		LineEndRenderer renderer = new LineEndRenderer();
		return renderer.CreateLineEnds(node, style);
	}

	private ChildNode[] CreateLineEnds(ChildNode node, LineEndStyle style)
	{
		lineEndStyle = style.Clone();
		// Round caps with no marker at either end need no geometry, so null is returned instead of
		// two empty nodes.
		if (lineEndStyle.CapType == PsLineEndingCapType.Round
			&& lineEndStyle.StartLineEnd.Type == PsLineEndType.None
			&& lineEndStyle.EndLineEnd.Type == PsLineEndType.None)
		{
			return null;
		}
		fillNode = new ChildNode();
		fillNode.Brush = node.Pen.Brush;
		strokeNode = new ChildNode(node.Pen.Clone());
		Pen2 pen = strokeNode.Pen;
		// The stroke width never drops below 0.75, but the pull-back offsets in Visit use the
		// unclamped LineWidth.
		float width = (lineEndStyle.LineWidth <= 0.75f) ? 0.75f : lineEndStyle.LineWidth;
		pen.Width = width;
		strokeNode.Pen.DashStyle = DashStyle.Solid;
		strokeNode.Pen.LineJoin = LineJoin.Miter;
		strokeNode.Pen.StartCap = LineCap.Round;
		strokeNode.Pen.EndCap = LineCap.Round;
		for (int i = 0; i < node.Count; i++)
		{
			PathElement element = (PathElement)node.GetChild(i);
			// Closed or empty elements have no free ends and get no markers.
			if (element.IsClosed || element.Count == 0)
			{
				continue;
			}
			atStart = true;
			element.GetChild(0).Accept(this);
			atStart = false;
			element.GetChild(element.Count - 1).Accept(this);
		}
		return new ChildNode[2] { fillNode, strokeNode };
	}

	public override void Visit(PointPath path)
	{
		PsLineEndType type = GetLineEndType();
		PsLineEndSize widthSize = GetLineEndWidth();
		PsLineEndSize lengthSize = GetLineEndLength();
		float offset;
		switch (type)
		{
		case PsLineEndType.Arrow:
		case PsLineEndType.StealthArrow:
			// Arrows pull the line end back so it stops inside the filled head: width 2 at length
			// index 2 gives 1.5 * 2 * 1.68 = 5.04. Diamonds and ovals are centred on the end and
			// need no offset.
			offset = (float)(1.5f * lineEndStyle.LineWidth) * SizeFactors[(int)lengthSize];
			break;
		case PsLineEndType.Diamond:
		case PsLineEndType.Oval:
			offset = 0f;
			break;
		case PsLineEndType.OpenArrow:
			offset = lineEndStyle.LineWidth * OpenArrowSizes[(int)widthSize][(int)lengthSize].Height;
			// Long length with the first width value moves the end 2.5 times the table height,
			// other sizes 1.3 times: for example width 2 with both indexes 1 gives 2 * 1 * 1.3 =
			// 2.6.
			if (lengthSize == PsLineEndSize.Long && widthSize == 0)
			{
				offset *= 2.5f;
			}
			else
			{
				offset *= 1.3f;
			}
			break;
		default:
			return;
		}
		int index;
		int neighbourIndex;
		PsLineEndSize endWidth;
		PsLineEndSize endLength;
		// The neighbour is the second point at the start or the second-to-last at the end, which
		// gives the direction the line arrives from.
		if (atStart)
		{
			index = 0;
			neighbourIndex = 1;
			endWidth = lineEndStyle.StartLineEnd.Width;
			endLength = lineEndStyle.StartLineEnd.Length;
		}
		else
		{
			index = path.Points.Count - 1;
			neighbourIndex = index - 1;
			endWidth = lineEndStyle.EndLineEnd.Width;
			endLength = lineEndStyle.EndLineEnd.Length;
		}
		// point keeps the original end, so the marker is placed there even after the path's own
		// point moves.
		PointF point = (PointF)path.Points[index];
		PointF neighbour = (PointF)path.Points[neighbourIndex];
		if (offset > 0f)
		{
			path.Points[index] = MoveTowards(point, neighbour, offset);
		}
		// Angle turns from negative Y toward positive X: (0,-1) gives 0, (1,0) gives 90, (0,1)
		// gives 180 and (-1,0) gives 270, which aligns the shape's tip with the line. A zero
		// direction leaves the shape unrotated.
		PointF direction = new PointF(point.X - neighbour.X, point.Y - neighbour.Y);
		float angle = 0f;
		if (direction.X != 0f || direction.Y != 0f)
		{
			float cos = -direction.Y / (float)Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
			angle = (float)AngleMath.ToDegrees(Math.Acos((double)cos));
			if (direction.X < 0f)
			{
				angle = 360f - angle;
			}
		}
		AddLineEndShape(point, angle, endWidth, endLength);
	}

	/// <summary>
	/// Arcs pull back one line width for all three arrow kinds and take their direction from the
	/// control point next to the end.
	/// </summary>
	public override void Visit(ArcSegment segment)
	{
		float offset;
		switch (GetLineEndType())
		{
		case PsLineEndType.Arrow:
		case PsLineEndType.StealthArrow:
		case PsLineEndType.OpenArrow:
			offset = lineEndStyle.LineWidth;
			break;
		case PsLineEndType.Diamond:
		case PsLineEndType.Oval:
			offset = 0f;
			break;
		default:
			return;
		}
		PointF point;
		PointF neighbour;
		PsLineEndSize endWidth;
		PsLineEndSize endLength;
		if (!atStart)
		{
			point = segment.Data.End;
			neighbour = segment.Data.Control2;
			if (offset > 0f)
			{
				// The new end goes in through a fresh ArcData assigned to segment.Data, with the
				// other three points copied unchanged.
				ArcData data = default(ArcData);
				data.End = MoveTowards(point, neighbour, offset);
				data.Control1 = segment.Data.Control1;
				data.Control2 = segment.Data.Control2;
				data.Start = segment.Data.Start;
				segment.Data = data;
			}
			endWidth = lineEndStyle.EndLineEnd.Width;
			endLength = lineEndStyle.EndLineEnd.Length;
		}
		else
		{
			point = segment.Data.Start;
			neighbour = segment.Data.Control1;
			if (offset > 0f)
			{
				ArcData data = default(ArcData);
				data.Start = MoveTowards(point, neighbour, offset);
				data.Control1 = segment.Data.Control1;
				data.Control2 = segment.Data.Control2;
				data.End = segment.Data.End;
				segment.Data = data;
			}
			endWidth = lineEndStyle.StartLineEnd.Width;
			endLength = lineEndStyle.StartLineEnd.Length;
		}
		PointF direction = new PointF(point.X - neighbour.X, point.Y - neighbour.Y);
		float angle = 0f;
		if (direction.X != 0f || direction.Y != 0f)
		{
			float cos = -direction.Y / (float)Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
			angle = (float)AngleMath.ToDegrees(Math.Acos((double)cos));
			if (direction.X < 0f)
			{
				angle = 360f - angle;
			}
		}
		AddLineEndShape(point, angle, endWidth, endLength);
	}

	/// <summary>
	/// For example, (0,0) toward (3,4) by 2 gives length 5, factor 0.4 and (1.2,1.6). Coincident
	/// points return from unchanged, and a distance longer than the gap overshoots to.
	/// </summary>
	private static PointF MoveTowards(PointF from, PointF to, float distance)
	{
		double dx = to.X - from.X;
		double dy = to.Y - from.Y;
		double length = Math.Sqrt(Square(dx) + Square(dy));
		double factor = 0.0;
		if (length != 0.0)
		{
			factor = distance / length;
		}
		return new PointF((float)(from.X + dx * factor), (float)(from.Y + dy * factor));
	}

	private void AddLineEndShape(PointF point, float angle, PsLineEndSize widthSize, PsLineEndSize lengthSize)
	{
		PsLineEndType type = GetLineEndType();
		PathElement element = new PathElement();
		ArrayList shapes = new ArrayList();
		// Filled markers scale with the line width but never below 2. A width 1 arrow at width
		// index 1 and length index 2 gets scaleX 2 and scaleY 3.36, giving a base 6 wide and 10.08
		// long.
		float scale = (lineEndStyle.LineWidth <= 2f) ? 2f : lineEndStyle.LineWidth;
		element.IsClosed = true;
		float scaleX = SizeFactors[(int)widthSize];
		float scaleY = SizeFactors[(int)lengthSize];
		switch (type)
		{
		case PsLineEndType.None:
			break;
		case PsLineEndType.Arrow:
			shapes.Add(new PointPath(ArrowPoints));
			break;
		case PsLineEndType.StealthArrow:
			shapes.Add(new PointPath(StealthArrowPoints));
			break;
		case PsLineEndType.Diamond:
			shapes.Add(new PointPath(DiamondPoints));
			break;
		case PsLineEndType.Oval:
		{
			// A 3 by 3 ellipse centred on the origin, split into arcs so it transforms like the
			// point shapes.
			EllipseShape ellipse = new EllipseShape();
			ellipse.Location = new PointF(-1.5f, -1.5f);
			ellipse.Size = new SizeF(3f, 3f);
			ellipse.StartAngle = 0.0;
			ellipse.SweepAngle = 360.0;
			ArcData[] arcs = ellipse.GetArcs();
			for (int i = 0; i < arcs.Length; i++)
			{
				ArcSegment arc = new ArcSegment();
				arc.Data = arcs[i];
				shapes.Add(arc);
			}
			break;
		}
		case PsLineEndType.OpenArrow:
		{
			// Open arrows are stroked, not filled, so they scale with the stroke pen width and
			// take both factors from OpenArrowSizes.
			shapes.Add(new PointPath(OpenArrowPoints));
			element.IsClosed = false;
			scale = strokeNode.Pen.Width;
			SizeF size = OpenArrowSizes[(int)widthSize][(int)lengthSize];
			scaleX = size.Width;
			scaleY = size.Height;
			break;
		}
		}
		// None and any unhandled type add nothing.
		if (shapes.Count == 0)
		{
			return;
		}
		scaleX *= scale;
		scaleY *= scale;
		// Order matters: scale in unit space, shift along Y, rotate about the tip, then move to
		// the end point.
		Transform2 transform = new Transform2();
		transform.Scale(scaleX, scaleY, MatrixOrder.Prepend);
		transform.Translate(0f, GetShapeOffset(type, widthSize, lengthSize), MatrixOrder.Append);
		transform.Rotate(angle, MatrixOrder.Append);
		transform.Translate(point.X, point.Y, MatrixOrder.Append);
		for (int i = 0; i < shapes.Count; i++)
		{
			TransformableShape shape = (TransformableShape)shapes[i];
			shape.ApplyTransform(transform);
			element.Add((Drawable)shape);
		}
		if (!element.IsClosed)
		{
			strokeNode.Add(element);
		}
		else
		{
			fillNode.Add(element);
		}
	}

	/// <summary>
	/// Only open arrows are shifted, along +Y in unit space, which after rotation moves them back
	/// toward the line's body. The shift is the stroke width, or 2.5 times it for Long length with
	/// the first width value.
	/// </summary>
	private float GetShapeOffset(PsLineEndType type, PsLineEndSize widthSize, PsLineEndSize lengthSize)
	{
		if (type != PsLineEndType.OpenArrow)
		{
			return 0f;
		}
		if (widthSize == 0 && lengthSize == PsLineEndSize.Long)
		{
			return strokeNode.Pen.Width * 2.5f;
		}
		return strokeNode.Pen.Width;
	}

	private PsLineEndType GetLineEndType()
	{
		if (!atStart)
		{
			return lineEndStyle.EndLineEnd.Type;
		}
		return lineEndStyle.StartLineEnd.Type;
	}

	private PsLineEndSize GetLineEndLength()
	{
		if (!atStart)
		{
			return lineEndStyle.EndLineEnd.Length;
		}
		return lineEndStyle.StartLineEnd.Length;
	}

	private PsLineEndSize GetLineEndWidth()
	{
		if (!atStart)
		{
			return lineEndStyle.EndLineEnd.Width;
		}
		return lineEndStyle.StartLineEnd.Width;
	}

	private static double Square(double value)
	{
		return value * value;
	}

	static LineEndRenderer()
	{
		ArrowPoints = new float[6] { -1.5f, 3f, 0f, 0f, 1.5f, 3f };
		// The stealth arrow's fourth point at y = 1.8 on the axis forms the notch in its base, and
		// the diamond is centred on the origin.
		StealthArrowPoints = new float[8] { -1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, 1.8000001f };
		OpenArrowPoints = new float[6] { -1.75f, 3f, 0f, 0f, 1.75f, 3f };
		DiamondPoints = new float[8] { 0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f };
		SizeFactors = new float[3] { 0.65f, 1f, 1.68f };
		OpenArrowSizes = new SizeF[3][]
		{
			new SizeF[3]
			{
				new SizeF(0.7f, 0.65f),
				new SizeF(0.7f, 1f),
				new SizeF(0.7f, 1.5f)
			},
			new SizeF[3]
			{
				new SizeF(1f, 0.65f),
				new SizeF(1f, 1f),
				new SizeF(1f, 1.5f)
			},
			new SizeF[3]
			{
				new SizeF(1.42f, 0.65f),
				new SizeF(1.42f, 1f),
				new SizeF(1.42f, 1.5f)
			}
		};
	}
}
