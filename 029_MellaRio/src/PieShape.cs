/*
 * Builds a closed pie-slice path whose ellipse sits at OriginalLeft/OriginalTop with the bounds'
 * size; start and end angles come from the first two adjust values, defaulting to 0 and 270
 * degrees.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PieShape : ShapeRenderer7
{
	internal PieShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF bounds)
	{
		float left = this.OriginalLeft;
		float top = this.OriginalTop;
		float width = bounds.Width;
		float height = bounds.Height;
		GraphicsPath graphicsPath = new GraphicsPath();
		float startAngle = 0f;
		float endAngle = 0f;
		if (this.Shape.AdjustValues == null || this.Shape.AdjustValues.Values.Count <= 0)
		{
			startAngle = 0f;
			endAngle = 270f;
		}
		else
		{
			// Dividing by 60000 gives the degrees AddPie takes, e.g. 5400000 gives 90.
			startAngle = Convert.ToSingle(this.Shape.AdjustValues.Values[0]) / 60000f;
			endAngle = this.Shape.AdjustValues.Values.Count > 1 ? Convert.ToSingle(this.Shape.AdjustValues.Values[1]) / 60000f : 270f;
		}
		if (endAngle > startAngle)
		{
			graphicsPath.AddPie(left, top, width, height, startAngle, endAngle - startAngle);
		}
		else
		{
			// An end at or before the start wraps around: start 270, end 90 gives a sweep of 360 +
			// 90 - 270 = 180, and equal angles give a full 360.
			graphicsPath.AddPie(left, top, width, height, startAngle, 360f + endAngle - startAngle);
		}
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
