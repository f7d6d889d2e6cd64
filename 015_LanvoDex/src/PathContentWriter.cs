/*
 * Converts a PathGeometry2 into path text. Render starts a fresh buffer, builds a Matrix from the
 * geometry's Effect when it has one, and passes itself to the geometry's
 * __nad57366865126e55649ecb23. The kqi overloads and Process then handle figure starts, closes and
 * the segment kinds. figureStarted lets the first segment after a figure start join it without an
 * extra line, while later segments first draw a line to their own start. currentPoint keeps the
 * last end point so repeated points can be dropped.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;

internal class PathContentWriter : Dispatcher
{
	private PointF currentPoint;
	private StringBuilder builder;
	private bool figureStarted;
	private Matrix matrix;
	private bool applyTransform;

	internal string Render(PathGeometry2 geometry, bool transform)
	{
		builder = new StringBuilder();
		applyTransform = transform;
		if (geometry.Effect() != null)
		{
			// Reads the six Effect components in order as the Matrix elements; points are
			// transformed only when this matrix exists and Render was called with transform true.
			matrix = new Matrix(geometry.Effect().ahax(), geometry.Effect().ahay(), geometry.Effect().ahaz(), geometry.Effect().ahba(), geometry.Effect().ahbb(), geometry.Effect().ahbc());
		}
		geometry.__nad57366865126e55649ecb23(this);
		return builder.ToString();
	}

	public override void kqi(PathBuilder4 figure)
	{
		MoveTo(figure.StartPoint());
		currentPoint = figure.StartPoint();
		figureStarted = true;
	}

	/// <summary>
	/// Appends closing text only for closed figures; an open figure adds nothing here.
	/// </summary>
	public override void Process(PathBuilder4 figure)
	{
		if (figure.IsClosed())
		{
			builder.Append(PdfNamedAction.b("", 6));
		}
	}

	/// <summary>
	/// For each Bezier segment, TopLeft is used as its start, TopRight and BottomLeft as the two
	/// controls, and BottomRight as the end, which becomes currentPoint.
	/// </summary>
	public override void kqi(ArcPathBuilder arc)
	{
		PointQuad[] segments = arc.ToBezierSegments();
		PointQuad segment = segments[0];
		if (segments.Length > 0)
		{
			if (figureStarted)
			{
				MoveTo(segment.TopLeft());
				figureStarted = false;
			}
			else
			{
				LineTo(segment.TopLeft());
			}
			PointF[] controls = new PointF[3];
			for (int i = 0; i < segments.Length; i++)
			{
				segment = segments[i];
				controls[0] = segment.TopRight();
				controls[1] = segment.BottomLeft();
				controls[2] = segment.BottomRight();
				CurveTo(controls);
				currentPoint = segment.BottomRight();
			}
		}
	}

	public override void kqi(PointListElement element)
	{
		if (element.Points().Count > 0)
		{
			if (figureStarted)
			{
				figureStarted = false;
			}
			for (int i = 0; i < element.Points().Count; i++)
			{
				PointF point = (PointF)element.Points()[i];
				// Skips a point equal to the last one drawn, so a point list whose first point
				// repeats the figure start (10,20) emits no zero-length line to (10,20).
				if (point.X != currentPoint.X || point.Y != currentPoint.Y)
				{
					LineTo(point);
					currentPoint = point;
				}
			}
		}
	}

	/// <summary>
	/// Item 0 is read without a check, so an empty list throws here; right after a figure start
	/// only the flag is cleared, otherwise a line is drawn to the first segment's start.
	/// </summary>
	public override void kqi(ObjectList list)
	{
		PointQuad first = (PointQuad)list.GetItems()[0];
		if (figureStarted)
		{
			figureStarted = false;
		}
		else
		{
			LineTo(first.TopLeft());
		}
		foreach (PointQuad segment in list.GetItems())
		{
			PointF[] controls = new PointF[3];
			controls[0] = segment.TopRight();
			controls[1] = segment.BottomLeft();
			controls[2] = segment.BottomRight();
			CurveTo(controls);
			currentPoint = segment.BottomRight();
		}
	}

	public override void kqi(QuadrilateralShape shape)
	{
		CubicBezier3 bezier = shape.Points();
		if (!figureStarted)
		{
			LineTo(bezier.Start);
		}
		else
		{
			figureStarted = false;
		}
		PointF[] controls = new PointF[3];
		controls[0] = bezier.Control1;
		controls[1] = bezier.Control2;
		controls[2] = bezier.End;
		CurveTo(controls);
		currentPoint = bezier.End;
	}

	/// <summary>
	/// Transforms a one-element copy, so the caller's point is unchanged; MoveTo differs from
	/// LineTo only in the PdfNamedAction.b index, 12 against 11.
	/// </summary>
	private void MoveTo(PointF point)
	{
		if (matrix != null && applyTransform)
		{
			PointF[] points = new PointF[] { new PointF(point.X, point.Y) };
			matrix.TransformPoints(points);
			builder.AppendFormat(PdfNamedAction.b("", 12), PdfValueConverter.PointToPdf(points[0]));
			return;
		}
		builder.AppendFormat(PdfNamedAction.b("", 12), PdfValueConverter.PointToPdf(point));
	}

	private void LineTo(PointF point)
	{
		if (matrix != null && applyTransform)
		{
			PointF[] points = new PointF[] { new PointF(point.X, point.Y) };
			matrix.TransformPoints(points);
			builder.AppendFormat(PdfNamedAction.b("", 11), PdfValueConverter.PointToPdf(points[0]));
			return;
		}
		builder.AppendFormat(PdfNamedAction.b("", 11), PdfValueConverter.PointToPdf(point));
	}

	/// <summary>
	/// Appends the index-7 text once, then each point followed by that same text; transformed
	/// points go into a copy, so the caller's array keeps its values.
	/// </summary>
	private void CurveTo(PointF[] points)
	{
		builder.Append(PdfNamedAction.b("", 7));
		if (matrix != null && applyTransform)
		{
			PointF[] transformed = new PointF[points.Length];
			for (int i = 0; i < transformed.Length; i++)
			{
				transformed[i] = new PointF(points[i].X, points[i].Y);
			}
			matrix.TransformPoints(transformed);
			for (int i = 0; i < points.Length; i++)
			{
				builder.Append(PdfValueConverter.PointToPdf(transformed[i]));
				builder.Append(PdfNamedAction.b("", 7));
			}
			return;
		}
		for (int i = 0; i < points.Length; i++)
		{
			builder.Append(PdfValueConverter.PointToPdf(points[i]));
			builder.Append(PdfNamedAction.b("", 7));
		}
	}

	public PathContentWriter()
	{
	}
}
