/*
 * Renders a LineShape's path into a string: RenderToString makes a fresh StringBuilder, optionally
 * builds a Matrix from six components the shape supplies, and hands itself to the shape's Accept,
 * whose callbacks append formatted point text. The callbacks share currentPoint, the last point
 * written, and pendingMove, set by MoveTo and cleared by the next segment, so they must run in
 * path order and only after RenderToString has created the builder. Points pass through the Matrix
 * only when one was built and A_1 was true.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
internal class PdfPathWriter : ExportState
{
	private PointF currentPoint;
	private StringBuilder builder;
	private bool pendingMove;
	private Matrix transform;
	private bool applyTransform;
	internal string RenderToString(LineShape A_0, bool A_1)
	{
		builder = new StringBuilder();
		applyTransform = A_1;
		if (TransformMatrix2.alhe(A_0.__nd4735e3a265e16eee03f5971(), null))
		{
			// Components go in algx through alhc order, matching the Matrix(m11, m12, m21, m22,
			// dx, dy) constructor.
			transform = new Matrix(A_0.__nd4735e3a265e16eee03f5971().algx(), A_0.__nd4735e3a265e16eee03f5971().algy(), A_0.__nd4735e3a265e16eee03f5971().algz(), A_0.__nd4735e3a265e16eee03f5971().alha(), A_0.__nd4735e3a265e16eee03f5971().alhb(), A_0.__nd4735e3a265e16eee03f5971().alhc());
		}
		((TreeNode)A_0).Accept(this);
		return builder.ToString();
	}
	public override void MoveTo(PdfPath2 A_0)
	{
		AppendMoveTo(A_0.Origin());
		currentPoint = A_0.Origin();
		pendingMove = true;
	}
	public override void WriteClosePath(PdfPath2 A_0)
	{
		if (A_0.IsClosed())
		{
			builder.Append(PdfNamedAction.b("##$#", 9));
		}
	}
	public override void RenderCurvePath(BezierElement A_0)
	{
		// Each BezierPoint yields one curve from its akto, aktp and aktq points; with two points
		// the output is one move or line to the first point's aktn, then two curve appends,
		// leaving currentPoint at the second aktq.
		BezierPoint[] points = A_0.uok();
		if (points.Length <= 0)
		{
			return;
		}
		BezierPoint point = points[0];
		if (pendingMove)
		{
			AppendMoveTo(point.aktn());
			pendingMove = false;
		}
		else
		{
			AppendLineTo(point.aktn());
		}
		PointF[] controls = new PointF[3];
		for (int i = 0; i < points.Length; i++)
		{
			point = points[i];
			controls[0] = point.akto();
			controls[1] = point.aktp();
			controls[2] = point.aktq();
			AppendCurveTo(controls);
			currentPoint = point.aktq();
		}
	}
	public override void RenderPolyline(PointPath A_0)
	{
		if (A_0.Points().Count <= 0)
		{
			return;
		}
		pendingMove = false;
		for (int i = 0; i < A_0.Points().Count; i++)
		{
			PointF point = (PointF)A_0.Points()[i];
			// Points exactly equal to the current point are skipped: from (0,0), the list (0,0),
			// (5,0), (5,0) emits only one line, to (5,0).
			if (point.X != currentPoint.X || point.Y != currentPoint.Y)
			{
				AppendLineTo(point);
				currentPoint = point;
			}
		}
	}
	public override void RenderSubpaths(ActionCollection A_0)
	{
		BezierPoint first = (BezierPoint)A_0.get_Items()[0];
		// Unlike RenderCurvePath, a pending move only clears the flag here and appends nothing,
		// since MoveTo has already written its origin.
		if (pendingMove)
		{
			pendingMove = false;
		}
		else
		{
			AppendLineTo(first.aktn());
		}
		foreach (BezierPoint point in A_0.get_Items())
		{
			PointF[] controls = new PointF[3];
			controls[0] = point.akto();
			controls[1] = point.aktp();
			controls[2] = point.aktq();
			AppendCurveTo(controls);
			currentPoint = point.aktq();
		}
	}
	public override void RenderStringCommand(BezierSegment A_0)
	{
		BezierSegment2 segment = A_0.aqdr();
		if (pendingMove)
		{
			pendingMove = false;
			StringBuilder start = new StringBuilder();
			start.AppendFormat(PdfNamedAction.b("", 15), PdfFormatter.Format(segment.StartPoint()));
			if (!builder.ToString().Equals(start.ToString()))
			{
				builder.Replace(builder.ToString(), start.ToString());
				builder.AppendFormat(PdfNamedAction.b("", 15), PdfFormatter.Format(segment.StartPoint()));
			}
		}
		else
		{
			AppendLineTo(segment.StartPoint());
		}
		PointF[] controls = new PointF[3];
		controls[0] = segment.FirstControl();
		controls[1] = segment.SecondControl();
		controls[2] = segment.EndPoint();
		AppendCurveTo(controls);
		currentPoint = segment.EndPoint();
	}
	private void AppendMoveTo(PointF A_0)
	{
		if (transform != null && applyTransform)
		{
			// TransformPoints takes an array, so the single point is wrapped in one.
			PointF[] array = new PointF[1];
			array[0] = new PointF(A_0.X, A_0.Y);
			transform.TransformPoints(array);
			builder.AppendFormat(PdfNamedAction.b("8#'", 3), PdfFormatter.Format(array[0]));
			return;
		}
		builder.AppendFormat(PdfNamedAction.b("8#'", 3), PdfFormatter.Format(A_0));
	}
	private void AppendLineTo(PointF A_0)
	{
		if (transform != null && applyTransform)
		{
			PointF[] array = new PointF[1];
			array[0] = new PointF(A_0.X, A_0.Y);
			transform.TransformPoints(array);
			builder.AppendFormat(PdfNamedAction.b("8#'", 11), PdfFormatter.Format(array[0]));
			return;
		}
		builder.AppendFormat(PdfNamedAction.b("8#'", 11), PdfFormatter.Format(A_0));
	}
	/// <summary>
	/// The value from PdfNamedAction.b is appended before the first point and after each point, so
	/// three control points give four such appends.
	/// </summary>
	private void AppendCurveTo(PointF[] A_0)
	{
		builder.Append(PdfNamedAction.b("8#'", 17));
		if (transform != null && applyTransform)
		{
			// Points are copied first because Matrix.TransformPoints changes its array in place,
			// which would otherwise alter the caller's controls array.
			PointF[] array = new PointF[A_0.Length];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new PointF(A_0[i].X, A_0[i].Y);
			}
			transform.TransformPoints(array);
			for (int j = 0; j < A_0.Length; j++)
			{
				builder.Append(PdfFormatter.Format(array[j]));
				builder.Append(PdfNamedAction.b("8#'", 17));
			}
			return;
		}
		for (int k = 0; k < A_0.Length; k++)
		{
			builder.Append(PdfFormatter.Format(A_0[k]));
			builder.Append(PdfNamedAction.b("8#'", 17));
		}
	}
}
