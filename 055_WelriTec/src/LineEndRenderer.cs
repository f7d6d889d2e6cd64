/*
 * Builds the shapes drawn at the two ends of each open figure in a drawing. CreateLineEndPaths
 * reads the line style and returns null when it has nothing to add; otherwise it makes one drawing
 * for filled shapes and one for stroked shapes. It then passes this renderer to the first and last
 * node of every figure, setting the shared isStart flag around each call so that GetEndType,
 * GetEndWidth and GetEndLength read the settings for the correct end. DrawLineEnd and DrawPathEnds
 * pull the tip back along the line and work out the end's angle. AddLineEndShape then scales,
 * moves and rotates a unit shape onto the tip and adds it to one of the two drawings.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class LineEndRenderer : BaseNode
{
	internal static Drawing2[] CreateLineEndPaths(Drawing2 drawing, LineStyleSource source)
	{
		// With no source there is no style to read, so no line-end drawings are made.
		if (source == null)
		{
			return null;
		}
		LineEndRenderer renderer = new LineEndRenderer();
		return renderer.CreatePaths(drawing, source);
	}

	private Drawing2[] CreatePaths(Drawing2 drawing, LineStyleSource source)
	{
		lineStyle = source.ᜁ();
		// A flat cap with no shape at either end needs no extra geometry, so callers get null
		// rather than two empty drawings.
		if (lineStyle.ᜂ() == PsLineEndingCapType.Flat && lineStyle.ᜃ().ᜃ() == PsLineEndType.None && lineStyle.ᜀ().ᜃ() == PsLineEndType.None)
		{
			return null;
		}
		fillDrawing = new Drawing2();
		fillDrawing.ᜀ(drawing.ᜀ().ᜌ());
		strokeDrawing = new Drawing2(drawing.ᜀ().ᜈ());
		DashSource pen = strokeDrawing.ᜀ();
		float width = lineStyle.ᜄ();
		// Any width at or below 0.75 becomes 0.75, so a hairline still gets a visible pen.
		if (width <= 0.75f)
		{
			width = 0.75f;
		}
		pen.ᜂ(width);
		strokeDrawing.ᜀ().ᜀ(DashStyle.Solid);
		strokeDrawing.ᜀ().ᜀ(LineJoin.Miter);
		strokeDrawing.ᜀ().ᜁ(LineCap.Round);
		strokeDrawing.ᜀ().ᜀ(LineCap.Round);
		Container2 container = (Container2)drawing;
		for (int i = 0; i < container.ᜋ(); i++)
		{
			PathFigure figure = (PathFigure)container.ᜀ(i);
			// Figures for which ᜁ() is true are skipped, and empty figures have no end node to
			// pass the renderer to.
			if (figure.ᜁ())
			{
				continue;
			}
			Container2 figureNodes = (Container2)figure;
			if (figureNodes.ᜋ() == 0)
			{
				continue;
			}
			// isStart has to be set before each node gets the renderer, because the end getters
			// branch on it. Clearing it before the second call switches them to the end settings.
			isStart = true;
			figureNodes.ᜀ(0).ᜀ((BaseNode)this);
			isStart = false;
			figureNodes.ᜀ(figureNodes.ᜋ() - 1).ᜀ((BaseNode)this);
		}
		// The result always holds the fill drawing first and the stroke drawing second.
		return new Drawing2[2]
		{
			fillDrawing,
			strokeDrawing
		};
	}

	public override void DrawLineEnd(Contour contour)
	{
		PsLineEndType endType = GetEndType();
		PsLineEndSize endWidth = GetEndWidth();
		PsLineEndSize endLength = GetEndLength();
		float offset;
		switch (endType)
		{
		case PsLineEndType.Triangle:
		case PsLineEndType.Stealth:
			// The tip moves back by 1.5 × style width × the length scale. For example, a width of
			// 2 and length index 1 (scale 1) gives 3.
			offset = 1.5f * lineStyle.ᜄ() * SizeScales[(int)endLength];
			break;
		case PsLineEndType.Diamond:
		case PsLineEndType.Oval:
			offset = 0f;
			break;
		case PsLineEndType.Arrow:
		{
			// For example, width index 1 and length index 2 give the factor (1, 1.5). With a style
			// width of 2, that is 3 × 1.3 = 3.9.
			SizeF factor = SizeFactors[(int)endWidth][(int)endLength];
			offset = lineStyle.ᜄ() * factor.Height;
			if (endLength == PsLineEndSize.Large && endWidth == PsLineEndSize.Small)
			{
				// The large-length, small-width arrow gets a larger factor, which matches the ×2.5
				// used in GetOffset.
				offset *= 2.5f;
			}
			else
			{
				offset *= 1.3f;
			}
			break;
		}
		default:
			return;
		}
		int tipIndex;
		int nextIndex;
		if (isStart)
		{
			tipIndex = 0;
			nextIndex = 1;
		}
		else
		{
			// The tip is the last point and the direction comes from the point before it, so the
			// contour needs at least two points.
			tipIndex = contour.ᜀ().Count - 1;
			nextIndex = tipIndex - 1;
		}
		PointF tip = (PointF)contour.ᜀ()[tipIndex];
		PointF next = (PointF)contour.ᜀ()[nextIndex];
		if (offset > 0f)
		{
			contour.ᜀ()[tipIndex] = OffsetAlong(tip, next, offset);
		}
		PointF direction = new PointF(tip.X - next.X, tip.Y - next.Y);
		float angle = 0f;
		if (direction.X != 0f || direction.Y != 0f)
		{
			// The cosine is measured against the negative Y axis. A direction of (0, -5) gives 1
			// and so angle 0, while (3, 4) gives -0.8.
			float cosine = -direction.Y / (float)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
			angle = (float)MathUtil.ᜃ(System.Math.Acos(cosine));
			if (direction.X < 0f)
			{
				// Acos only covers half a turn, so a negative X reflects the angle to the other
				// side.
				angle = 360f - angle;
			}
		}
		AddLineEndShape(tip, angle, endWidth, endLength);
	}

	/// <summary>
	/// As in DrawLineEnd, if tip equals next the direction has zero length and the angle is 0.
	/// </summary>
	public override void DrawPathEnds(AnimationContext path)
	{
		float offset;
		switch (GetEndType())
		{
		case PsLineEndType.Triangle:
		case PsLineEndType.Stealth:
		case PsLineEndType.Arrow:
			// Bezier ends are pulled back by exactly the style width, with no size scaling.
			offset = lineStyle.ᜄ();
			break;
		case PsLineEndType.Diamond:
		case PsLineEndType.Oval:
			offset = 0f;
			break;
		default:
			return;
		}
		PointF tip;
		PointF next;
		if (isStart)
		{
			tip = path.ᜀ().ᜂ();
			next = path.ᜀ().ᜄ();
			if (offset > 0f)
			{
				BezierSegment segment = default(BezierSegment);
				// Only the start point is replaced; the other three points are copied back from
				// the current segment.
				segment.ᜁ(OffsetAlong(tip, next, offset));
				segment.ᜃ(path.ᜀ().ᜄ());
				segment.ᜂ(path.ᜀ().ᜃ());
				segment.ᜀ(path.ᜀ().ᜀ());
				path.ᜀ(segment);
			}
		}
		else
		{
			tip = path.ᜀ().ᜀ();
			next = path.ᜀ().ᜃ();
			if (offset > 0f)
			{
				BezierSegment segment = default(BezierSegment);
				// For the end, only the last point is replaced, and the remaining points come from
				// the existing segment.
				segment.ᜀ(OffsetAlong(tip, next, offset));
				segment.ᜃ(path.ᜀ().ᜄ());
				segment.ᜂ(path.ᜀ().ᜃ());
				segment.ᜁ(path.ᜀ().ᜂ());
				path.ᜀ(segment);
			}
		}
		PsLineEndSize endWidth = GetEndWidth();
		PsLineEndSize endLength = GetEndLength();
		PointF direction = new PointF(tip.X - next.X, tip.Y - next.Y);
		float cosine = (direction.X == 0f && direction.Y == 0f) ? 1f : -direction.Y / (float)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
		float angle = (float)MathUtil.ᜃ(System.Math.Acos(cosine));
		if (direction.X < 0f)
		{
			angle = 360f - angle;
		}
		AddLineEndShape(tip, angle, endWidth, endLength);
	}

	/// <summary>
	/// For example, moving from (0,0) toward (0,10) by 3 gives (0,3). If both points are the same,
	/// the length is 0, the ratio stays 0 and from is returned unchanged.
	/// </summary>
	private static PointF OffsetAlong(PointF from, PointF to, float distance)
	{
		double dx = to.X - from.X;
		double dy = to.Y - from.Y;
		double length = System.Math.Sqrt(Square(dx) + Square(dy));
		double ratio = 0.0;
		if (length != 0.0)
		{
			ratio = distance / length;
		}
		return new PointF((float)(from.X + dx * ratio), (float)(from.Y + dy * ratio));
	}

	private void AddLineEndShape(PointF point, float angle, PsLineEndSize width, PsLineEndSize length)
	{
		PsLineEndType endType = GetEndType();
		PathFigure figure = new PathFigure();
		ArrayList parts = new ArrayList();
		float scale;
		// Thin styles use a scale of 2 so the head does not shrink with the line. Above 2, the
		// head grows with the width.
		if (lineStyle.ᜄ() <= 2.0)
		{
			scale = 2f;
		}
		else
		{
			scale = lineStyle.ᜄ();
		}
		figure.ᜀ(true);
		float scaleX = SizeScales[(int)width];
		float scaleY = SizeScales[(int)length];
		switch (endType)
		{
		case PsLineEndType.Triangle:
			parts.Add(new Contour(TrianglePoints));
			break;
		case PsLineEndType.Stealth:
			parts.Add(new Contour(StealthPoints));
			break;
		case PsLineEndType.Diamond:
			parts.Add(new Contour(DiamondPoints));
			break;
		case PsLineEndType.Oval:
		{
			ArcGeometry arc = new ArcGeometry();
			// A circle of diameter 3 centred on the origin, matching the ±1.5 extent of the other
			// shapes. Each Bezier segment goes into its own path.
			arc.ᜀ(new PointF(-1.5f, -1.5f));
			arc.ᜀ(new SizeF(3f, 3f));
			arc.ᜃ(0.0);
			arc.ᜂ(360.0);
			BezierSegment[] segments = arc.ᜃ();
			for (int i = 0; i < segments.Length; i++)
			{
				AnimationContext segmentPath = new AnimationContext();
				segmentPath.ᜀ(segments[i]);
				parts.Add(segmentPath);
			}
			break;
		}
		case PsLineEndType.Arrow:
		{
			parts.Add(new Contour(ArrowPoints));
			figure.ᜀ(false);
			// Arrows switch the figure with ᜀ(false) and use the stroke pen value as their scale,
			// and their own width and length factors replace SizeScales.
			scale = strokeDrawing.ᜀ().ᜀ();
			SizeF factor = SizeFactors[(int)width][(int)length];
			scaleX = factor.Width;
			scaleY = factor.Height;
			break;
		}
		}
		// An end type with no case here adds nothing.
		if (parts.Count == 0)
		{
			return;
		}
		scaleX *= scale;
		scaleY *= scale;
		TransformMatrix matrix = new TransformMatrix();
		// The steps run in order: scale the unit shape, shift it along local Y, rotate it by
		// angle, then translate it to the tip point.
		matrix.ᜁ(scaleX, scaleY, MatrixOrder.Prepend);
		matrix.ᜀ(0f, GetOffset(endType, width, length), MatrixOrder.Append);
		matrix.ᜀ(angle, MatrixOrder.Append);
		matrix.ᜀ(point.X, point.Y, MatrixOrder.Append);
		for (int i = 0; i < parts.Count; i++)
		{
			TransformableNode part = (TransformableNode)parts[i];
			part.ᜀ(matrix);
			((Container2)figure).ᜁ((IPathNode)part);
		}
		// Depending on figure.ᜁ(), the shape goes into the fill drawing or the stroke drawing.
		if (figure.ᜁ())
		{
			((Container2)fillDrawing).ᜁ((IPathNode)figure);
		}
		else
		{
			((Container2)strokeDrawing).ᜁ((IPathNode)figure);
		}
	}

	private float GetOffset(PsLineEndType endType, PsLineEndSize width, PsLineEndSize length)
	{
		if (endType != PsLineEndType.Arrow)
		{
			return 0f;
		}
		// Only the small-width, large-length arrow is shifted 2.5 times as far.
		if (width != PsLineEndSize.Small || length != PsLineEndSize.Large)
		{
			return strokeDrawing.ᜀ().ᜀ();
		}
		return strokeDrawing.ᜀ().ᜀ() * 2.5f;
	}

	private PsLineEndType GetEndType()
	{
		if (!isStart)
		{
			return lineStyle.ᜀ().ᜃ();
		}
		return lineStyle.ᜃ().ᜃ();
	}

	private PsLineEndSize GetEndLength()
	{
		if (!isStart)
		{
			return lineStyle.ᜀ().ᜀ();
		}
		return lineStyle.ᜃ().ᜀ();
	}

	private PsLineEndSize GetEndWidth()
	{
		if (!isStart)
		{
			return lineStyle.ᜀ().ᜂ();
		}
		return lineStyle.ᜃ().ᜂ();
	}

	private static double Square(double value)
	{
		return value * value;
	}

	static LineEndRenderer()
	{
		// Point tables are stored as x,y pairs with the tip at (0,0) and the base toward +Y. The
		// triangle's base runs from x -1.5 to 1.5 at y 3.
		TrianglePoints = new float[6]
		{
			-1.5f,
			3f,
			0f,
			0f,
			1.5f,
			3f
		};
		StealthPoints = new float[8]
		{
			-1.5f,
			3f,
			0f,
			0f,
			1.5f,
			3f,
			0f,
			StealthInset
		};
		ArrowPoints = new float[6]
		{
			-1.75f,
			3f,
			0f,
			0f,
			1.75f,
			3f
		};
		DiamondPoints = new float[8]
		{
			0f,
			-1.5f,
			1.5f,
			0f,
			0f,
			1.5f,
			-1.5f,
			0f
		};
		// Indexed by the integer value of a size enum, so sizes must map to 0 through 2.
		SizeScales = new float[3]
		{
			0.65f,
			1f,
			1.68f
		};
		// Indexed as [width][length]. The width index sets Width and the length index sets Height.
		SizeFactors = new SizeF[3][]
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
