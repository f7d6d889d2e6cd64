/*
 * Turns a path into a text string of drawing commands by visiting its elements and appending a
 * move, line, curve or close command for each to one StringBuilder. RenderPath sets up the buffer
 * and an optional affine matrix, then path.Accept drives the Visit methods in element order. The
 * visitors share lastPoint and figureStart. A move sets figureStart, so the next drawn element
 * starts its figure without a joining line. Each element records its end point so later ones can
 * connect to it or skip repeated points. Points go through the matrix only when applyTransform was
 * requested and a transform was built from the path.
 */
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Return path data string and value.
/// </summary>
internal class GraphicsPathWriter : ElementVisitor2
{
	private PointF lastPoint;
	private StringBuilder pathData;
	/// <summary>
	/// True right after a move, until the next drawn element clears it; it decides whether that
	/// element is joined to the previous end point by a line.
	/// </summary>
	private bool figureStart;
	/// <summary>
	/// Built from the path's transform in RenderPath; while it is null every writer emits raw
	/// coordinates.
	/// </summary>
	private Matrix transform;
	private bool useTransform;

	#region Methods
	internal string RenderPath(GraphicsPath2 path, bool applyTransform)
	{
		// Initialize variables
		pathData = new StringBuilder();
		useTransform = applyTransform;

		if (path.Transform() != null)
		{
			// Create a transformation matrix.
			transform = new Matrix(path.Transform().M11(), path.Transform().M12(),
				path.Transform().M21(), path.Transform().M22(),
				path.Transform().OffsetX(), path.Transform().OffsetY());
		}

		// Accept calls back the Visit methods below, which append to pathData, so the buffer and
		// flags must be set before this line.
		path.Accept(this);

		return pathData.ToString();
	}

	public override void VisitMoveTo(PathSegment3 segment)
	{
		WriteMoveTo(segment.StartPoint());
		lastPoint = segment.StartPoint();
		figureStart = true;
	}

	public override void WriteSubpaths(PathSegment3 segment)
	{
		if (segment.IsClosed())
		{
			// Closing command for a closed subpath; open subpaths add nothing.
			pathData.Append("Z");
		}
	}

	public override void VisitFigure(ArcShape2 figure)
	{
		BezierCurve[] curves = figure.BuildCurves();

		BezierCurve curve;
		PointF[] points;
		// An empty curve list writes nothing and leaves figureStart set for the next element.
		if (curves.Length > 0)
		{
			curve = curves[0];
			// The first element of a figure moves to the arc's start; otherwise a line joins the
			// previous end point to it.
			if (figureStart)
			{
				WriteMoveTo(curve.StartPoint());
				figureStart = false;
			}
			else
			{
				WriteLineTo(curve.StartPoint());
			}

			// One array is reused for every curve, which works because WriteCurve formats or
			// copies the points before the next iteration overwrites them.
			points = new PointF[3];
			for (int i = 0; i < curves.Length; i++)
			{
				curve = curves[i];
				points[0] = curve.ControlPoint1();
				points[1] = curve.ControlPoint2();
				points[2] = curve.EndPoint();
				WriteCurve(points);
				lastPoint = curve.EndPoint();
			}
		}
	}

	public override void VisitPointSequence(PointSequence sequence)
	{
		if (sequence.Points().Count > 0)
		{
			// Only clears the flag; even at a figure start every point is written as a line,
			// because the move was already written by VisitMoveTo.
			if (figureStart)
			{
				figureStart = false;
			}

			// Skip points that repeat the last point.
			for (int i = 0; i < sequence.Points().Count; i++)
			{
				PointF point = (PointF)sequence.Points()[i];
				// Exact float comparison: with lastPoint (0,0), the points (0,0), (0,0), (5,0)
				// yield a single line to (5,0).
				if (point.X != lastPoint.X || point.Y != lastPoint.Y)
				{
					WriteLineTo(point);
					lastPoint = point;
				}
			}
		}
	}

	public override void VisitSegments(ItemCollection3 segments)
	{
		// Assumes the collection holds at least one curve and that every item is a BezierCurve, as
		// the casts here and in the loop require.
		BezierCurve first = (BezierCurve)segments.Items()[0];
		// At a figure start nothing is written before the curves, so they continue from the point
		// the preceding move wrote.
		if (figureStart)
		{
			figureStart = false;
		}
		else
		{
			WriteLineTo(first.StartPoint());
		}

		foreach (BezierCurve curve in segments.Items())
		{
			PointF[] points = new PointF[3];
			points[0] = curve.ControlPoint1();
			points[1] = curve.ControlPoint2();
			points[2] = curve.EndPoint();
			WriteCurve(points);
			lastPoint = curve.EndPoint();
		}
	}

	public override void VisitCurve(BezierSegment segment)
	{
		BezierSegment2 bezier = segment.Segment();
		if (figureStart)
		{
			figureStart = false;
		}
		else
		{
			// Joins the previous end point to this curve's start with a line when the curve is not
			// the first in its figure.
			WriteLineTo(bezier.StartPoint());
		}

		PointF[] points = new PointF[3];
		points[0] = bezier.ControlPoint1();
		points[1] = bezier.ControlPoint2();
		points[2] = bezier.EndPoint();
		WriteCurve(points);
		lastPoint = bezier.EndPoint();
	}
	#endregion

	#region Implementation (helper methods)
	/// <summary>
	/// Append a coordinate after the current path.
	/// </summary>
	/// <param name="point">The coordinates to append.</param>
	private void WriteMoveTo(PointF point)
	{
		PointF[] transformed;

		if (useTransform && transform != null)
		{
			// Transform the coordinate
			transformed = new PointF[] { new PointF(point.X, point.Y) };
			// TransformPoints rewrites its array in place, hence the one-element copy rather than
			// transforming the caller's point.
			transform.TransformPoints(transformed);

			pathData.AppendFormat("v{0,7:#0.00} {1,7:#0.00}", (object)PointFormatter.Format(transformed[0]));
		}
		else
		{
			pathData.AppendFormat("v{0,7:#0.00} {1,7:#0.00}", (object)PointFormatter.Format(point));
		}
	}

	/// <summary>
	/// Append a coordinate after the current path.
	/// </summary>
	/// <param name="point">The coordinates to append.</param>
	private void WriteLineTo(PointF point)
	{
		PointF[] transformed;

		if (useTransform && transform != null)
		{
			// Transform the coordinate
			transformed = new PointF[] { new PointF(point.X, point.Y) };
			transform.TransformPoints(transformed);

			pathData.AppendFormat("l{0,7:#0.00} {1,7:#0.00}", (object)PointFormatter.Format(transformed[0]));
		}
		else
		{
			pathData.AppendFormat("l{0,7:#0.00} {1,7:#0.00}", (object)PointFormatter.Format(point));
		}
	}

	private void WriteCurve(PointF[] points)
	{
		// The leading space separates the curve's three points from whatever command precedes
		// them; each point is also followed by a space.
		pathData.Append(" ");

		if (transform != null && useTransform)
		{
			// Copies the points because TransformPoints overwrites its array, and the caller's
			// array is reused across curves in VisitFigure.
			PointF[] transformed = new PointF[points.Length];

			for (int i = 0; i < points.Length; i++)
			{
				transformed[i] = new PointF(points[i].X, points[i].Y);
			}

			// Transform the geometry.
			transform.TransformPoints(transformed);

			for (int i = 0; i < points.Length; i++)
			{
				pathData.Append(PointFormatter.Format(transformed[i]));
				pathData.Append(" ");
			}
		}
		else
		{
			for (int i = 0; i < points.Length; i++)
			{
				pathData.Append(PointFormatter.Format(points[i]));
				pathData.Append(" ");
			}
		}
	}
	#endregion
}
