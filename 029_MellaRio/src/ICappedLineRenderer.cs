/*
 * Draws arcs, curves, lines and paths onto a Canvas with a Pen and separate start and end
 * CustomLineCap values. MoveTo alone takes just a point, with no canvas, pen or caps.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal interface ICappedLineRenderer
{
	void DrawArc(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x, float y, float width, float height, float startAngle, float sweepAngle);

	void DrawCurve(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, PointF[] points, int offset, int numberOfSegments, float tension);

	void DrawLine(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, float x1, float y1, float x2, float y2);

	void DrawPath(Canvas canvas, Pen pen, CustomLineCap startCap, CustomLineCap endCap, GraphicsPath path);

	void MoveTo(PointF point);
}
