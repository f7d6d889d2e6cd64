/*
 * Builds the outline paths for two shapes drawn through ShapeRenderer7. StarShape4 traces a fixed
 * ten-vertex polygon. CrossShape5 traces a twelve-vertex plus sign whose corner cut-outs are sized
 * from the shape's first adjustment value. Both override CreateBasePath, take only the width and
 * height from the bounds passed in, and place every vertex relative to OriginalLeft and
 * OriginalTop. Each builds one figure from consecutive AddLine calls and returns the GraphicsPath
 * to its caller.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

internal class StarShape4 : ShapeRenderer7
{
	internal StarShape4(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// Every vertex is a fixed fraction of the width and height. The outline touches the middle of
	/// the left and right sides and spans 0.34 to 0.66 of the width along the top and bottom. For
	/// example, a 100 by 200 box at (10, 20) puts points[2] at (100, 58).
	/// </summary>
	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[10];
		float left = OriginalLeft;
		float top = OriginalTop;
		float width = bounds.Width;
		float height = bounds.Height;
		points[0] = new PointF(left + 0.34f * width, top);
		points[1] = new PointF(left + 0.66f * width, top);
		points[2] = new PointF(left + 0.9f * width, top + 0.19f * height);
		points[3] = new PointF(left + width, top + 0.5f * height);
		points[4] = new PointF(left + 0.9f * width, top + 0.81f * height);
		points[5] = new PointF(left + 0.66f * width, top + height);
		points[6] = new PointF(left + 0.34f * width, top + height);
		points[7] = new PointF(left + 0.1f * width, top + 0.81f * height);
		points[8] = new PointF(left, top + 0.5f * height);
		points[9] = new PointF(left + 0.1f * width, top + 0.19f * height);
		// The lines run in index order around the outline, and the last one returns to points[0].
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
internal class CrossShape5 : ShapeRenderer7
{
	internal CrossShape5(Canvas canvas, float left, float top, ShapeStyle5 shape)
		: base(canvas, left, top, shape)
	{
	}

	/// <summary>
	/// The inset is the side of the square cut from each corner of the bounds. It is min(width,
	/// height) times the first adjustment divided by 100000. A 200 by 100 box with adjustment 25000
	/// gives an inset of 25: the vertical arm is 150 wide and the horizontal arm 50 tall.
	/// </summary>
	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] points = new PointF[12];
		float inset = 0f;
		if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 0)
		{
			inset = System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f;
		}
		else
		{
			// Without adjustments the inset is 24 percent of the shorter side, for example 24 for
			// a 100 by 100 box.
			inset = System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
		}
		// A zero or negative inset leaves no corner to cut, so the plain bounds rectangle is
		// returned. This rectangle is placed at the bounds' own X and Y, while the cross below
		// uses OriginalLeft and OriginalTop.
		if (inset <= 0f)
		{
			graphicsPath.AddRectangle(bounds);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}
		// Vertices run clockwise on screen from the top of the left arm. Each corner adds an inner
		// point, inset from that corner both ways, between two edge points.
		points[0] = new PointF(OriginalLeft, inset + OriginalTop);
		points[1] = new PointF(inset + OriginalLeft, inset + OriginalTop);
		points[2] = new PointF(inset + OriginalLeft, OriginalTop);
		points[3] = new PointF(bounds.Width - inset + OriginalLeft, OriginalTop);
		points[4] = new PointF(bounds.Width - inset + OriginalLeft, inset + OriginalTop);
		points[5] = new PointF(bounds.Width + OriginalLeft, inset + OriginalTop);
		points[6] = new PointF(bounds.Width + OriginalLeft, bounds.Height - inset + OriginalTop);
		points[7] = new PointF(bounds.Width - inset + OriginalLeft, bounds.Height - inset + OriginalTop);
		points[8] = new PointF(bounds.Width - inset + OriginalLeft, bounds.Height + OriginalTop);
		points[9] = new PointF(inset + OriginalLeft, bounds.Height + OriginalTop);
		points[10] = new PointF(inset + OriginalLeft, bounds.Height - inset + OriginalTop);
		points[11] = new PointF(OriginalLeft, bounds.Height - inset + OriginalTop);
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[10]);
		graphicsPath.AddLine(points[10], points[11]);
		graphicsPath.AddLine(points[11], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
